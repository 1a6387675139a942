using System;
using System.Runtime.InteropServices;

/// <summary>
/// Keeps a byte array pinned, so that native code can read it in place, until the handle is
/// disposed.
/// </summary>
internal sealed class ByteBufferHandle : IDisposable
{
    private GCHandle handle;

    public ByteBufferHandle(byte[] buffer)
    {
        this.handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
    }

    public void Dispose()
    {
        if (this.handle.IsAllocated)
        {
            this.handle.Free();
        }
    }
}
