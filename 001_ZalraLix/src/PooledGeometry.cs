using System;
using System.Diagnostics.Contracts;
using SlimEngine;
using SlimDX;

/// <summary>
/// Handle to geometry borrowed from a pool; Dispose gives it back.
/// </summary>
internal sealed class PooledGeometry<T0> : IDisposable where T0 : struct, IVertexType
{
    private GeometryPool<T0> pool;
    private SlimEngine.Geometry<T0> geometry;

    internal PooledGeometry(GeometryPool<T0> pool, SlimEngine.Geometry<T0> geometry)
    {
        this.pool = pool;
        this.geometry = geometry;
        if (this.geometry == null)
        {
            throw new System.ArgumentNullException("geometry");
        }
        if (this.geometry.VertexBuffer == null)
        {
            throw new System.ArgumentNullException("vertexBufferMissing");
        }
    }

    public GeometryPool<T0> GetPool()
    {
        return pool;
    }

    public SlimEngine.Geometry<T0> GetGeometry()
    {
        return geometry;
    }

    public void Dispose()
    {
        // Makes a second Dispose do nothing, so the geometry is returned to the pool only once.
        if (this.pool == null)
        {
            return;
        }

        Contract.Assert(this.pool != null);
        this.pool.tul(this);
        this.pool = null;
        this.geometry = null;
    }
}
