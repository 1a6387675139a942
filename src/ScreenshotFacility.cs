using System;
using System.Drawing;
using System.IO;
using SlimDX.Direct3D9;
using SlimEngine;

/// <summary>
/// Reads rendered frames back from the device: a render target's pixels are copied into a
/// system-memory surface of the same size and format, which can then be read or encoded as an
/// image. The surface is kept and reused while size and format stay the same.
/// </summary>
internal sealed class ScreenshotFacility : IDisposable
{
    private readonly MyDevice device;
    private Surface systemMemoryCopy;

    /// <summary>
    /// The surfaces are the facility's own, so the pool is not needed for them.
    /// </summary>
    public ScreenshotFacility(ResourcePool pool, MyDevice device)
    {
        this.device = device;
    }

    /// <summary>
    /// Copies the target's pixels into destination, a system-memory surface of its size and format.
    /// </summary>
    public void CopyScreenshotToSystemMemory(IRenderTarget target, Surface destination)
    {
        device.GetRenderTargetData(target.Surface, destination);
    }

    /// <summary>
    /// The target's picture, as a bitmap of the target's size; rawData holds it encoded in format.
    /// success is false (and the result null) when the device could not hand the picture out.
    /// </summary>
    public Bitmap GetScreenshot(IRenderTarget target, ImageFileFormat format, out bool success, out byte[] rawData)
    {
        Size size = target.Size;
        if (systemMemoryCopy == null || systemMemoryCopy.Description.Width != size.Width
            || systemMemoryCopy.Description.Height != size.Height || systemMemoryCopy.Description.Format != target.Format)
        {
            if (systemMemoryCopy != null)
            {
                systemMemoryCopy.Dispose();
            }
            systemMemoryCopy = Surface.CreateOffscreenPlain(device, size.Width, size.Height, target.Format, SlimDX.Direct3D9.Pool.SystemMemory);
        }
        CopyScreenshotToSystemMemory(target, systemMemoryCopy);
        using (Stream stream = Surface.ToStream(systemMemoryCopy, format))
        {
            if (stream == null)
            {
                success = false;
                rawData = null;
                return null;
            }
            rawData = new byte[stream.Length];
            stream.Position = 0;
            int read = 0;
            while (read < rawData.Length)
            {
                int count = stream.Read(rawData, read, rawData.Length - read);
                if (count <= 0)
                {
                    break;
                }
                read += count;
            }
        }
        // The bitmap is copied, so it does not depend on the stream it was read from.
        using (MemoryStream encoded = new MemoryStream(rawData))
        using (Bitmap decoded = new Bitmap(encoded))
        {
            success = true;
            return new Bitmap(decoded);
        }
    }

    /// <summary>
    /// Writes what the device shows (its back buffer) to a PNG file.
    /// </summary>
    public void SaveScreenshotToPngFile(string path)
    {
        bool success;
        byte[] rawData;
        using (Bitmap bitmap = GetScreenshot(device.BackBuffer, ImageFileFormat.Png, out success, out rawData))
        {
            if (!success)
            {
                throw new InvalidOperationException("The device did not hand out the picture for " + path);
            }
        }
        File.WriteAllBytes(path, rawData);
    }

    public void Dispose()
    {
        if (systemMemoryCopy != null)
        {
            systemMemoryCopy.Dispose();
        }
        systemMemoryCopy = null;
    }
}
