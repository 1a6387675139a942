/*
 * Describes a vertex with a position, a normal and one texture coordinate pair. It exposes both a
 * declaration element array and a matching fixed-function format through the IVertexType members.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine.Vertex_Formats
{
	public struct PositionNormalTextured : IVertexType, IPositionVertex, ITexturedVertex
	{
		Vector3 position;

		/// <summary>
		/// Overrides the most general <see cref="IVertexType.Position"/>.
		/// </summary>
		public Vector3 Position
		{
			get { return position; }
			set { this.position = value; }
		}

		Vector3 normal;
		public Vector3 Normal
		{
			get { return normal; }
			set { normal = value; }
		}

		float tu, tv;
		public float Tu { get { return tu; } set { tu = value; } }
		public float Tv { get { return tv; } set { tv = value; } }

		/// <summary>
		/// Offsets follow the field order: position at 0 (12 bytes), normal at 12 (12 bytes) and UV
		/// at 24 (8 bytes), for a 32-byte stride, all in stream 0.
		/// </summary>
		public static VertexElement[] elements = new VertexElement[]
		{
			new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
			new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
			new VertexElement(0, 24, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
			VertexElement.VertexDeclarationEnd
		};

		/// <summary>
		/// These flags describe the same layout, in the same order, as elements.
		/// </summary>
		public static readonly VertexFormat format = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1;
		public VertexFormat Format { get { return PositionNormalTextured.format; } }
		public VertexElement[] Elements { get { return PositionNormalTextured.elements; } }
	}
}
