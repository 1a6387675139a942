/*
 * Vertex that carries only a position. It describes its layout to Direct3D 9 twice: as the
 * Position flexible vertex format and as a declaration element array. Both describe one
 * three-float position at offset 0.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    public struct PositionVertex : IVertexType, IPositionVertex
    {
        private Vector3 position;

        public PositionVertex(float x, float y, float z)
        {
            position = new Vector3(x, y, z);
        }

        public PositionVertex(Vector3 v3)
        {
            this.position = v3;
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }


        public VertexFormat Format
        {
            get
            {
                return VertexFormat.Position;
            }
        }

        public VertexElement[] Elements
        {
            get { return elements; }
        }
        /// <summary>
        /// One Float3 position at stream 0, offset 0, usage index 0, followed by the end marker
        /// that a declaration requires.
        /// </summary>
        public static VertexElement[] elements = new VertexElement[]
        {
            new VertexElement(0,0,DeclarationType.Float3,DeclarationMethod.Default,DeclarationUsage.Position,0),
            VertexElement.VertexDeclarationEnd,
        };

    }
}
