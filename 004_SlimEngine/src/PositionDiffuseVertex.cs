using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
	public struct PositionDiffuseVertex : IVertexType, IPositionVertex, IDiffuseVertex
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

		/// <summary>
		/// The color is held as a Color4 of four floats, 16 bytes, matching the Float4 element.
		/// </summary>
		Color4 diffuse;
		public Color4 Diffuse { get { return diffuse; } set { this.diffuse = value; } }

		public PositionDiffuseVertex(float x, float y, float z, Color4 color)
		{
			this.position = new Vector3(x, y, z);
			this.diffuse = color;
		}

		public static readonly int size = Marshal.SizeOf(typeof(PositionDiffuseVertex));
		public int Size { get { return PositionDiffuseVertex.size; } }
		
		/// <summary>
		/// Offsets: the 12-byte position at 0, then the 16-byte float color at 12, for a 28-byte
		/// stride.
		/// </summary>
		public static VertexElement[] elements = new VertexElement[]
		{
			new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
			new VertexElement(0, 12, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.Color, 0),
			VertexElement.VertexDeclarationEnd
		};

		/// <summary>
		/// The fixed format's Diffuse is a packed 32-bit color, while this struct stores four
		/// floats.
		/// </summary>
		public static readonly VertexFormat format = VertexFormat.Position | VertexFormat.Diffuse;
		public VertexFormat Format { get { return PositionDiffuseVertex.format; } }
		public VertexElement[] Elements{get { return PositionDiffuseVertex.elements; } }
	}
}
