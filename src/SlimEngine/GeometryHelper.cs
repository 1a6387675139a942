using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    public static class GeometryHelper
    {
        /// <summary>
        /// The number of primitives that count vertices (or indices) make, e.g. 6 vertices give 2
        /// in a triangle list and 4 in a triangle strip.
        /// </summary>
        public static int GetPrimitiveCount(int count, PrimitiveType primitiveType)
        {
            int result;
            switch (primitiveType)
            {
                case PrimitiveType.PointList: result = count; break;
                case PrimitiveType.LineList: result = count / 2; break;
                case PrimitiveType.LineStrip: result = count - 1; break;
                case PrimitiveType.TriangleList: result = count / 3; break;
                case PrimitiveType.TriangleStrip:
                case PrimitiveType.TriangleFan: result = count - 2; break;
                default: throw new SlimException("Unknown primitive type " + primitiveType);
            }
            return result < 0 ? 0 : result;
        }

        /// <summary>
        /// Transforms every vertex position by the matrix, in place.
        /// </summary>
        public static void TransformVertices<T>(IList<T> vertices, Matrix transformation) where T : IPositionVertex
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                T v = vertices[i];
                v.Position = Vector3.TransformCoordinate(v.Position, transformation);
                vertices[i] = v;
            }
        }

        /// <summary>
        /// Moves every vertex by offset, in place.
        /// </summary>
        public static void Translate<T>(IList<T> vertices, Vector3 offset) where T : IPositionVertex
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                T v = vertices[i];
                v.Position = v.Position + offset;
                vertices[i] = v;
            }
        }
    }
}
