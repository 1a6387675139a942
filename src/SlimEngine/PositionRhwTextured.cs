using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
	public struct PositionRhwTextured : IVertexType, IPositionVertex, ITexturedVertex
	{
		/// <summary>
		/// Three position floats are stored, followed by a separate RHW value.
		/// </summary>
		Vector3 position;
		float rhw;
		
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

		public PositionRhwTextured(float x, float y, float z, float tu, float tv)
		{
			position = new Vector3(x, y, z);
			this.rhw = 1.0f;
			this.tu = tu;
			this.tv = tv;
		}

		public static readonly int size = Marshal.SizeOf(typeof(PositionRhwTextured));
		public int Size { get { return PositionRhwTextured.size; } }
		
		/// <summary>
		/// PositionTransformed marks the coordinates as already in screen space, so no vertex
		/// transform is applied to them.
		/// </summary>
		public static VertexElement[] elements = new VertexElement[]
		{
			new VertexElement(0, 0, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.PositionTransformed, 0),
			new VertexElement(0, 16, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
			VertexElement.VertexDeclarationEnd
		};

		/// <summary>
		/// Uses the transformed-position flag, so this format describes the same vertices
		/// as elements.
		/// </summary>
		public static readonly VertexFormat format = VertexFormat.PositionRhw | VertexFormat.Texture1;
		public VertexFormat Format { get { return PositionRhwTextured.format; } }
		public VertexElement[] Elements{get { return PositionRhwTextured.elements; } }
	}
}
