/*
 * Pool of offscreen system-memory surfaces of one size and format, reused as frame capture
 * buffers. Each public method takes the same lock, so buffers can be acquired and counted from
 * several threads. Acquire resets idle buffers, hands out the first one not in use, and creates a
 * new surface only when every buffer is busy. Dispose releases every surface and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Linq;
using System.Threading;
using SlimDX;
using SlimDX.Direct3D9;

internal sealed class SurfacePool : IDisposable {
	private readonly Format format;
	private readonly List<CapturedFrameBuffer> buffers = new List<CapturedFrameBuffer>();
	private readonly object syncRoot = new object();
	private readonly Size size;
	private readonly Device device;
	public SurfacePool(Size size, Format format, Device device) {
		this.device = device;
		this.format = format;
		this.size = size;
	}
	public int GetCount() {
		object obj;
		Monitor.Enter(obj = this.syncRoot);
		int count;
		try {
			count = this.buffers.Count;
		} finally {
			Monitor.Exit(obj);
		}
		return count;
	}
	private void ReleaseUnused() {
		object obj;
		Monitor.Enter(obj = this.syncRoot);
		try {
			foreach (CapturedFrameBuffer current in this.buffers) {
				bool flag = !current.InUse;
				if (flag) {
					// Only idle buffers are reset; a buffer still in use keeps its contents.
					current.Reset();
				}
			}
		} finally {
			Monitor.Exit(obj);
		}
	}
	public CapturedFrameBuffer Acquire() {
		Contract.Ensures(!Contract.Result<CapturedFrameBuffer>().IsReady(), "Invalid position");
		object obj;
		Monitor.Enter(obj = this.syncRoot);
		CapturedFrameBuffer buffer;
		try {
			this.ReleaseUnused();
			// FirstOrDefault returns null when every buffer is taken, which leads to the growth
			// path below.
			CapturedFrameBuffer free = this.buffers.FirstOrDefault((CapturedFrameBuffer current) => !current.InUse);
			bool flag = free == null;
			if (flag) {
				this.buffers.Add(this.CreateSurface());
				// The recursive call finds the surface just added; Monitor is reentrant for the
				// same thread, so the nested Enter does not block.
				buffer = this.Acquire();
				return buffer;
			}
			free.Reset();
			// Marking InUse keeps this buffer out of later searches and out of the resets in
			// ReleaseUnused.
			free.InUse = true;
			buffer = free;
		} finally {
			Monitor.Exit(obj);
		}
		return buffer;
	}
	private CapturedFrameBuffer CreateSurface() {
		// Pool.SystemMemory places the surface in CPU-accessible memory, with the size and format
		// given at construction.
		return new CapturedFrameBuffer(Surface.CreateOffscreenPlain(this.device, this.size.Width, this.size.Height, this.format, Pool.SystemMemory));
	}
	public void Dispose() {
		object obj;
		Monitor.Enter(obj = this.syncRoot);
		try {
			foreach (CapturedFrameBuffer current in this.buffers) {
				current.Dispose();
			}
			this.buffers.Clear();
		} finally {
			Monitor.Exit(obj);
		}
	}
}
