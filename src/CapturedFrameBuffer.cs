using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using AviFile;
using SlimDX;
using SlimDX.Direct3D9;

/// <summary>
/// One pooled frame of a recording: a system-memory surface that the renderer copies the frame
/// into (Data), and the pixels read back from it for the writers. SurfacePool hands it out while
/// it is not InUse; the writers clear InUse once the frame is written.
/// </summary>
internal sealed class CapturedFrameBuffer : CapturedFrame
{
    private readonly Surface surface;
    private IntPtr pixels;
    private bool ready;

    public CapturedFrameBuffer(Surface surface)
    {
        this.surface = surface;
        SurfaceDescription description = surface.Description;
        this.Width = description.Width;
        this.Height = description.Height;
        this.Stride = description.Width * 4;
        // A8R8G8B8 and X8R8G8B8 hold B, G, R, A bytes, as the 32-bit GDI+ formats do; the X8
        // format's fourth byte is unused.
        if (description.Format == Format.A8R8G8B8)
        {
            this.PixelFormat = PixelFormat.Format32bppArgb;
        }
        else if (description.Format == Format.X8R8G8B8)
        {
            this.PixelFormat = PixelFormat.Format32bppRgb;
        }
        else
        {
            throw new NotSupportedException("Frames of the format " + description.Format + " cannot be recorded.");
        }
        this.pixels = Marshal.AllocHGlobal(this.Stride * this.Height);
    }

    ~CapturedFrameBuffer()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// The surface the frame is copied into.
    /// </summary>
    public Surface Data
    {
        get { return this.surface; }
    }

    /// <summary>
    /// Reads the frame back from the surface, once the renderer has copied it there.
    /// </summary>
    public void MarkReady()
    {
        DataRectangle rectangle = this.surface.LockRectangle(new Rectangle(0, 0, this.Width, this.Height), LockFlags.ReadOnly);
        try
        {
            byte[] row = new byte[this.Stride];
            Stream data = rectangle.Data;
            for (int y = 0; y < this.Height; y++)
            {
                data.Position = (long)y * rectangle.Pitch;
                int read = 0;
                while (read < row.Length)
                {
                    int count = data.Read(row, read, row.Length - read);
                    if (count <= 0)
                    {
                        throw new EndOfStreamException("The surface ends in row " + y + ".");
                    }
                    read += count;
                }
                Marshal.Copy(row, 0, new IntPtr(this.pixels.ToInt64() + (long)y * this.Stride), this.Stride);
            }
        }
        finally
        {
            this.surface.UnlockRectangle();
        }
        this.ready = true;
        CaptureHelper.LastSuccess = "frame read back from the device";
    }

    /// <summary>
    /// Forgets the frame read back, before the buffer takes the next one.
    /// </summary>
    public void Reset()
    {
        this.ready = false;
    }

    /// <summary>
    /// Whether the buffer holds a frame read back and not yet forgotten.
    /// </summary>
    public bool IsReady()
    {
        return this.ready;
    }

    public override void GetDataPointer(out IntPtr data, out int stride)
    {
        if (!this.ready)
        {
            throw new InvalidOperationException("The frame has not been read back from the device.");
        }
        data = this.pixels;
        stride = this.Stride;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.surface.Dispose();
        }
        if (this.pixels != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(this.pixels);
            this.pixels = IntPtr.Zero;
        }
        this.ready = false;
        base.Dispose(disposing);
    }
}
