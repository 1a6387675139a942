using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System;

namespace ZalraLix.UI
{
    /// <summary>
    /// Wraps around a <see cref="Bitmap"/>, representing a raw pixel structure which you can read/write directly (by bit-banging) or rendering geometry using a <see cref="Graphics"/> object.
    /// </summary>
    public class OffscreenGraphics : IDisposable
    {
        /// <summary>
        /// Raster operation code for BitBlt: a plain source copy.
        /// </summary>
        private const int SRCCOPY = 0x00CC0020;
        public FastBitmap fastBitmap;
        private Control outputControl;

        /// <see cref="System.IDisposable.Dispose"/>
        public void Dispose()
        {
            isDisposed = true;
            if (fastBitmap != null)
                fastBitmap.Dispose();
         }

        [DllImport("gdi32.dll")]
        private static extern int BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
        [DllImport("gdi32.dll", SetLastError = true)]
        private static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern bool DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        public Color ClearColor { get; set; }
        /// <summary>
        /// Returns a <see cref="Graphics"/> object that you can use to render on the <see cref="Bitmap"/> this class is based on.
        /// </summary>
        public System.Drawing.Graphics CreateGraphics()
        {
            return fastBitmap.CreateGraphics();
        }
        public Size Size { get; private set; }

        /// <summary>
        /// Initializes a <see cref="OffscreenGraphics"/>.
        /// </summary>
        /// <param name="outputControl">The control where the bitmap this objects bases on will be drawn to.</param>
        /// <param name="size">The size of the bitmap.</param>
        public OffscreenGraphics(Control outputControl, Size size)
        {
            this.outputControl = outputControl;
            this.ClearColor = Color.Black;

            this.Size = size;
            CreateBitmap(size);
        }

        /// <summary>
        /// Copies the content of the Bitmap to the drawing area.
        /// </summary>
        public void CopyToScreen(System.Drawing.Graphics g)
        {
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None; // Speed over quality.
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None; // Speed over quality.
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed; // Speed over quality.
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;
            g.DrawImageUnscaled(fastBitmap.Bitmap, Point.Empty);
        }

        bool isDisposed = false;
        /// <summary>
        /// Draws only the control-sized part of the bitmap that is scrolled into view.
        /// AutoScrollPosition is negative, so its sign is flipped to get the source offset.
        /// </summary>
        public void CopyVisibleRegionToScreen(System.Drawing.Graphics g)
        {
            if (isDisposed)
                throw new InvalidOperationException("Tried to copy visible region to screen, but OffscreenGraphics is disposed.");
            
            ScrollableControl sc = outputControl as ScrollableControl;
            Point scroll;
            if (sc != null)
            {
                scroll = sc.AutoScrollPosition;
                scroll.X = -scroll.X;
                scroll.Y = -scroll.Y;
            }
            else
            {
                scroll = Point.Empty;
            }
            g.DrawImage(fastBitmap.Bitmap, new Rectangle(Point.Empty, outputControl.Size), new Rectangle(scroll, outputControl.Size), GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Returns whether the current drawing memorystream is locked (meaning that you can no longer draw using native GDI routines - such as FillRectangle on a Graphics object - and have to use SetPixel instead).
        /// </summary>
        public bool Drawing { get { return fastBitmap.Drawing; } }

        /// <summary>
        /// Sets this instance to draw-using-pixels mode.
        /// </summary>
        public void BeginDraw()
        {
            fastBitmap.BeginDraw();
        }

        /// <summary>
        /// Resumes normal GDI drawing on a Graphics object instance.
        /// </summary>
        public void EndDraw()
        {
            fastBitmap.EndDraw();
        }

        /// <summary>
        /// Returns whether a point with the specified coordinates is actually located on the bitmap.
        /// </summary>
        public bool PixelExists(int x, int y)
        {
            return x >= 0 &&
                   y >= 0 &&
                   x < outputControl.ClientRectangle.Width &&
                   y < outputControl.ClientRectangle.Height;
        }

        /// <summary>
        /// Sets a pixel on the <see cref="OffscreenGraphics.fastBitmap"/> variable. 
        /// This concludes that the bitmap is in drawing (pixel-by-pixel) mode - hence any GDI calls (such as on a <see cref="Graphics"/> object instance) will fail.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if(!Drawing)
                throw new InvalidOperationException("Not in draw mode.");

            fastBitmap.SetPixel(x, y, color);
        }

        /// <summary>
        /// Clears the <see cref="OffscreenGraphics.fastBitmap"/> using native GDI functions.
        /// </summary>
        public void Clear(Color color)
        {
            using (System.Drawing.Graphics g = CreateGraphics())
            {
                g.Clear(color);
            }
        }

        protected void OnBitmapCreated()
        {
            Clear(ClearColor);
        }


        /// <summary>
        /// A zero or negative size creates no bitmap, and methods that use fastBitmap then throw a
        /// NullReferenceException.
        /// </summary>
        private void CreateBitmap(Size dimension)
        {
            if (dimension.Width > 0 && dimension.Height > 0)
            {
                this.fastBitmap = new FastBitmap(
                    dimension.Width,
                    dimension.Height);

                OnBitmapCreated();
            }
        }

        internal Image GetImage()
        {
            return fastBitmap.Bitmap;
        }
    }
}
