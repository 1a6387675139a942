using System;
using System.Diagnostics.Contracts;
using SlimEngine;
using SlimDX;

/// <summary>
/// Handle to geometry borrowed from a pool; Dispose gives it back.
/// </summary>
internal sealed class PooledGeometry<T0> : ZalraLix.Graphics.CachedGeometryHandle<T0>, IDisposable where T0 : struct, IVertexType
{
    private GeometryPool<T0> pool;
    private SlimEngine.Geometry<T0> geometry;

    internal PooledGeometry(GeometryPool<T0> pool, SlimEngine.Geometry<T0> geometry)
        : base(pool, geometry)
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
        this.pool.Release(this);
        this.pool = null;
        this.geometry = null;
    }
}

/// <summary>
/// The particle vertex buffers: a VertexBufferCache that lends out PooledGeometry and counts what
/// it lends out for the debug display.
/// </summary>
internal sealed class GeometryPool<T> : ZalraLix.Graphics.VertexBufferCache<T> where T : struct, IVertexType
{
    private int allocationsThisFrame;
    private long bytesLentOut;

    public GeometryPool(ResourcePool pool, bool lowAllocation)
        : base(pool, lowAllocation)
    {
    }

    /// <summary>
    /// A geometry of at least count vertices. Throws OutOfVideoMemoryException when no buffer of
    /// that size can be made.
    /// </summary>
    public PooledGeometry<T> Allocate(int count)
    {
        ZalraLix.Graphics.CachedGeometryHandle<T> handle;
        try
        {
            handle = Pop(count);
        }
        catch (System.InvalidOperationException)
        {
            throw new ZalraLix.OutOfVideoMemoryException();
        }
        allocationsThisFrame++;
        bytesLentOut += handle.SizeInByte;
        return new PooledGeometry<T>(this, handle.Value);
    }

    /// <summary>
    /// Takes a geometry back from PooledGeometry.Dispose.
    /// </summary>
    internal void Release(PooledGeometry<T> geometry)
    {
        bytesLentOut -= geometry.SizeInByte;
        Push(geometry);
    }

    /// <summary>
    /// Starts counting the allocations of a new frame.
    /// </summary>
    public void Reset()
    {
        allocationsThisFrame = 0;
    }

    /// <summary>
    /// The bytes of all buffers, those in the cache and those lent out.
    /// </summary>
    public long GetTotalBytes()
    {
        long bytes = bytesLentOut;
        foreach (var stack in buffers.Values)
            foreach (var geometry in stack)
                bytes += geometry.SizeInByte;
        return bytes;
    }

    public string GetDebugInfo()
    {
        int cached = 0;
        foreach (var stack in buffers.Values)
            cached += stack.Count;
        return "Vertex buffers: " + cached + " cached, " + allocationsThisFrame + " allocated this frame, "
            + (GetTotalBytes() / 1024) + " KB in all";
    }

    /// <summary>
    /// Frees the buffers waiting in the cache; lent-out ones stay, and the pool stays usable.
    /// </summary>
    public void ClearCaches()
    {
        Dispose();
    }
}
