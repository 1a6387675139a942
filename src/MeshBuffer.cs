using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;

/// <summary>
/// A mesh drawn many times at once: the vertices are copied once per instance and moved by that
/// instance's transform, all into one geometry that is drawn in one call. Nothing is drawn until
/// instances are set (Child is null until then).
/// </summary>
internal abstract class MeshBuffer<T, TInstance> : SceneObject where T : struct, IVertexType, IPositionVertex where TInstance : IColorTransform
{
    private readonly ResourcePool pool;
    private readonly T[] vertices;
    protected readonly PrimitiveType primitiveType;
    private Geometry<T> geometry;

    protected MeshBuffer(ResourcePool pool, T[] vertices, PrimitiveType pt)
        : base(null)
    {
        this.pool = pool;
        this.vertices = vertices;
        this.primitiveType = pt;
    }

    /// <summary>
    /// Fills vertices, which holds one block of mesh vertices per instance (a triangle strip's
    /// blocks joined by degenerate triangles), with the vertices the instances vb draw.
    /// </summary>
    protected abstract void FillVertexBuffer(IList<TInstance> vb, T[] vertices);

    /// <summary>
    /// Sets the instances to draw, replacing the previous ones.
    /// </summary>
    public void SetInstances(IList<TInstance> instances)
    {
        int count = instances.Count;
        if (count == 0)
        {
            Child = null;
            return;
        }
        bool strip = primitiveType == PrimitiveType.TriangleStrip;
        int block = strip ? vertices.Length + 2 : vertices.Length;
        T[] all = new T[block * count];
        for (int i = 0; i < count; i++)
        {
            int at = i * block;
            if (strip)
            {
                // The first and last vertex are doubled, so the triangles between one instance's
                // strip and the next have no area.
                all[at] = vertices[0];
                System.Array.Copy(vertices, 0, all, at + 1, vertices.Length);
                all[at + block - 1] = vertices[vertices.Length - 1];
            }
            else
            {
                System.Array.Copy(vertices, 0, all, at, vertices.Length);
            }
        }
        FillVertexBuffer(instances, all);
        if (geometry == null || geometry.AllocatedVertices != all.Length)
        {
            if (geometry != null)
            {
                geometry.Dispose();
            }
            geometry = pool.CreateGeometry<T>(all, Usage.WriteOnly, primitiveType);
        }
        else
        {
            geometry.SetData(all);
        }
        Child = geometry;
    }

    /// <summary>
    /// Moves each instance's block of vertices by the instance's transform; the blocks are of
    /// equal length, one per instance, in instance order.
    /// </summary>
    protected static void CopyVertices<TI, TV>(IList<TI> instances, TV[] vertices, PrimitiveType primitiveType)
        where TI : IColorTransform where TV : struct, IPositionVertex
    {
        if (instances.Count == 0)
        {
            return;
        }
        int block = vertices.Length / instances.Count;
        for (int i = 0; i < instances.Count; i++)
        {
            Matrix transform = instances[i].Transform;
            for (int j = i * block; j < (i + 1) * block; j++)
            {
                TV vertex = vertices[j];
                vertex.Position = Vector3.TransformCoordinate(vertex.Position, transform);
                vertices[j] = vertex;
            }
        }
    }

    public override void Dispose()
    {
        if (geometry != null)
        {
            geometry.Dispose();
        }
        geometry = null;
        Child = null;
        base.Dispose();
    }
}
