/*
 * Owns an unmanaged pointer of a given MemoryKind and frees it with the matching Marshal call on
 * Dispose or finalization; it converts implicitly to IntPtr.
 */
using System;
using System.Runtime.InteropServices;

sealed class UnmanagedMemoryHandle : IDisposable
{
	private IntPtr pointer = IntPtr.Zero;

	private MemoryKind kind;

	~UnmanagedMemoryHandle()
	{
		Release(disposing: false);
	}

	internal UnmanagedMemoryHandle(IntPtr a, MemoryKind b)
	{
		kind = b;
		pointer = a;
	}

	private void Release(bool disposing)
	{
		if (pointer != IntPtr.Zero)
		{
			if (kind == MemoryKind.HGlobal)
			{
				Marshal.FreeHGlobal(pointer);
			}
			else if (kind == MemoryKind.CoTaskMem)
			{
				Marshal.FreeCoTaskMem(pointer);
			}
			// Zeroing the pointer makes a second Release do nothing, so the memory is freed only
			// once.
			pointer = IntPtr.Zero;
		}
		if (disposing)
		{
			GC.SuppressFinalize(this);
		}
	}

	public void Dispose()
	{
		Release(true);
	}

	public static implicit operator IntPtr(UnmanagedMemoryHandle a)
	{
		return a.pointer;
	}
}
