using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
	/// <summary>
	/// A vertex type that is very often used in games for the HUD and for particle fx (xna's spritebatch).
	/// </summary>
	public struct PositionDiffuseTextured : IVertexType, IPositionVertex, ITexturedVertex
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
		/// The color is stored as a packed 32-bit ARGB int to match the 4-byte Color element at
		/// offset 16.
		/// </summary>
		int diffuse;
		public Color4 Diffuse { get { return new Color4(diffuse); } set { this.diffuse = value.ToArgb(); } }		

		float tu, tv;
		public float Tu { get { return tu; } set { tu = value; } }
		public float Tv { get { return tv; } set { tv = value; } }
		
		/// <summary>
		/// Offsets: the 12-byte position at 0, the 4-byte color at 12, the 8-byte UV at 16, for a
		/// 24-byte stride that matches the field order.
		/// </summary>
		public static VertexElement[] elements = new VertexElement[]
		{
			new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
			new VertexElement(0, 12, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
			new VertexElement(0, 16, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
			VertexElement.VertexDeclarationEnd
		};

		/// <summary>
		/// Must describe the same layout as elements; Diffuse in a fixed format is the packed
		/// 32-bit color.
		/// </summary>
		public static readonly VertexFormat format = VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Texture1;
		public VertexFormat Format { get { return PositionDiffuseTextured.format; } }
		public VertexElement[] Elements { get { return PositionDiffuseTextured.elements; } }
	}
}
