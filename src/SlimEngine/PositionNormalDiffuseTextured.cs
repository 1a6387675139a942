using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
	internal struct PositionNormalDiffuseTextured : IVertexType, IPositionVertex, ITexturedVertex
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

		/// <summary>
		/// Packed ARGB color, 4 bytes, starting at offset 24 after the position and normal.
		/// </summary>
		int diffuse;
		public Color4 Diffuse { get { return new Color4(diffuse); } set{ diffuse = value.ToArgb(); }}

		float tu, tv;
		public float Tu { get { return tu; } set { tu = value; } }
		public float Tv { get { return tv; } set { tv = value; } }

		/// <summary>
		/// Offsets: position at 0 (12 bytes), normal at 12 (12), color at 24 (4), UV at 28 (8),
		/// for a 36-byte stride.
		/// </summary>
		public static VertexElement[] elements = new VertexElement[]
		{
			new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
			new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
			new VertexElement(0, 24, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
			new VertexElement(0, 28, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
			VertexElement.VertexDeclarationEnd
		};

		/// <summary>
		/// Diffuse in a fixed format means a 4-byte packed color, which is how the color is
		/// stored here.
		/// </summary>
		public static readonly VertexFormat format = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse | VertexFormat.Texture1;
		public VertexFormat Format { get { return PositionNormalDiffuseTextured.format; } }
		public VertexElement[] Elements { get { return PositionNormalDiffuseTextured.elements; } }
	}
}
