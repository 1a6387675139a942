/*
 * Mesh buffer for vertices of type T that uses MatrixHolder as its buffer element type. It fills
 * the vertex buffer through the base's CopyVertices helper with the primitive type given at
 * construction.
 */
using System.Collections.Generic;
using SlimEngine;
using SlimDX.Direct3D9;

internal sealed class PrimitiveVertexBuffer<T> : MeshBuffer<T, MatrixHolder> where T : struct, IVertexType, IPositionVertex
{
    public PrimitiveVertexBuffer(ResourcePool pool, T[] vertices, PrimitiveType pt) : base(pool, vertices, pt)
    {
    }

    protected override void FillVertexBuffer(IList<MatrixHolder> vb, T[] vertices)
    {
        MeshBuffer<T, MatrixHolder>.CopyVertices<MatrixHolder, T>(vb, vertices, this.primitiveType);
    }
}
