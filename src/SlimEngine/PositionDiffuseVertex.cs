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
		/// The color is held as a packed 32-bit ARGB value, 4 bytes, matching the D3DColor element.
		/// </summary>
		int diffuse;
		public Color4 Diffuse { get { return new Color4(diffuse); } set { this.diffuse = value.ToArgb(); } }

		public PositionDiffuseVertex(float x, float y, float z, Color4 color)
		{
			this.position = new Vector3(x, y, z);
			this.diffuse = color.ToArgb();
		}

		public static readonly int size = Marshal.SizeOf(typeof(PositionDiffuseVertex));
		public int Size { get { return PositionDiffuseVertex.size; } }
		
		/// <summary>
		/// Offsets: the 12-byte position at 0, then the 4-byte packed color at 12, for a 16-byte
		/// stride.
		/// </summary>
		public static VertexElement[] elements = new VertexElement[]
		{
			new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
			new VertexElement(0, 12, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
			VertexElement.VertexDeclarationEnd
		};

		/// <summary>
		/// The fixed format's Diffuse is a packed 32-bit color, as this struct stores it.
		/// </summary>
		public static readonly VertexFormat format = VertexFormat.Position | VertexFormat.Diffuse;
		public VertexFormat Format { get { return PositionDiffuseVertex.format; } }
		public VertexElement[] Elements{get { return PositionDiffuseVertex.elements; } }
	}
}
