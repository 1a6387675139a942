using System;
using System.Linq;
using Gdi = System.Drawing;
using D3D9 = SlimDX.Direct3D9;
using SlimDX;
using System.Drawing.Imaging;

unsafe internal partial class MemoryTexture : IDisposable
{
    /// <summary>
    /// Holds the color data
    /// </summary>
    public struct PixelData
    {
        /// <summary>
        /// Blue amount of the pixel
        /// </summary>
        public byte blue;
        /// <summary>
        /// Green amount of the pixel
        /// </summary>
        public byte green;
        /// <summary>
        /// Red amount of the pixel
        /// </summary>
        public byte red;
        /// <summary>
        /// Alpha
        /// </summary>
        public byte alpha;
    }

    Gdi.Bitmap bitmap;
    private int SubjectWidth;
    Gdi.Imaging.BitmapData bitmapData;
    Gdi.Rectangle bounds;

    byte* pBase = null;
    public MemoryTexture(int width, int height)
    {
        bitmap = new Gdi.Bitmap(width, height, PixelFormat.Format32bppArgb);
     
        var unit = Gdi.GraphicsUnit.Pixel;
        var ret = bitmap.GetBounds(ref unit);
        bounds = new Gdi.Rectangle((int)ret.X, (int)ret.Y, (int)ret.Width, (int)ret.Height);
        // Bytes per row at 4 bytes per pixel, e.g. width 10 gives 40.
        SubjectWidth = (int)ret.Width * sizeof(PixelData);

        //these lines are taken from the examples in the microsoft documentation:
        //the raw data must be aligned in a multiple of 4 ...
        if ((SubjectWidth % 4) != 0)
        {
            SubjectWidth = 4 * ((SubjectWidth / 4) + 1);
        }
    }

    /// <summary>
    /// Only valid between BeginDraw and EndDraw; there is no bounds check on x or y.
    /// </summary>
    public void SetPixel(int x, int y, ref Gdi.Color color)
    {
        var pBytes = PixelAt(x, y);

        pBytes->red = color.R;
        pBytes->green = color.G;
        pBytes->blue = color.B;
        pBytes->alpha = color.A;
    }

    /// <summary>
    /// Locks the whole bitmap for reading and writing. pBase is only valid until EndDraw.
    /// </summary>
    public void BeginDraw()
    {
        bitmapData = bitmap.LockBits(bounds, Gdi.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);


        pBase = (byte*)bitmapData.Scan0.ToPointer();
    }

    public void EndDraw()
    {
        bitmap.UnlockBits(bitmapData);
    }

    public int Width { get { return bitmap.Width; } }
    public int Height { get { return bitmap.Height; } }

    internal void SaveToFile(string p)
    {
        bitmap.Save(p);
    }

    /// <summary>
    /// Does not unlock the bitmap, so EndDraw must be called before this.
    /// </summary>
    public void Dispose()
    {
        if (bitmap != null)
        {
            bitmap.Dispose();
            bitmap = null;
        }
    }
}
