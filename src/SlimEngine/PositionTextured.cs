using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
	/// <summary>
	/// Vertex structure representing a 3D position, tu and tv coords.
	/// </summary>
	/// <dataheader>
	/// <!--Decl |  Data |  Description -->
	/// Position{0, 0} | Vector3(X, Y, Z) | The vertex's 3D position
	/// Tu{12, 0} | Float | Texture coordinate U
	/// Tv{16, 0} | Float | Texture coordinate V
	/// </dataheader>
	public struct PositionTextured : IVertexType, IPositionVertex, ITexturedVertex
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

		float tu, tv;
		public float Tu { get { return tu; } set { tu = value; } }
		public float Tv { get { return tv; } set { tv = value; } }

		/// <summary>
		/// Constructs a new instance of the PositionTextured struct
		/// with the specified x, y, z, tu, and tv values.
		/// </summary>
		public PositionTextured(float x, float y, float z, float tu, float tv)
		{
			position = new Vector3(x, y, z);
			this.tu = tu;
			this.tv = tv;
		}

		public PositionTextured(Vector3 position, float tu, float tv)
			: this(position.X, position.Y, position.Z, tu, tv)
		{ }

		/// <summary>
		/// Reuses x and z as U and V, which suits planar mapping on the XZ plane, for example (3,
		/// 0, 5) gets UV (3, 5).
		/// </summary>
		public PositionTextured(float x, float y, float z)
			: this(x, y, z, x, z)
		{ }

		/// <summary>
		/// Computed from the marshalled layout: three floats of position plus two floats of UV
		/// gives 20 bytes.
		/// </summary>
		public static readonly int size = Marshal.SizeOf(typeof(PositionTextured));
		public int Size { get { return PositionTextured.size; } }

		/// <summary>
		/// The UV pair at offset 12 follows directly after the 12-byte position, matching the field
		/// order.
		/// </summary>
		public static VertexElement[] elements = new VertexElement[]
		{
			new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
			new VertexElement(0, 12, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
			VertexElement.VertexDeclarationEnd
		};

		public static readonly VertexFormat format = VertexFormat.Position | VertexFormat.Texture1;
		public VertexFormat Format { get { return PositionTextured.format; } }
		public VertexElement[] Elements { get { return PositionTextured.elements; } }

		public override string ToString()
		{
			return Position.ToString();
		}
	}
}
