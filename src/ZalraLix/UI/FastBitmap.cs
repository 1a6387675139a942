/*
 * Holds a 32-bit ARGB bitmap whose pixels can be written directly through a pointer while the
 * bitmap is locked, or drawn with GDI+ while it is unlocked. BeginDraw locks the bitmap and sets
 * pBase to the first scanline, SetPixel writes in between, and EndDraw unlocks. The drawing flag
 * keeps the two modes apart: CreateGraphics throws while the bitmap is locked.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ZalraLix.UI
{
    public partial class FastBitmap
    {
        private Bitmap bitmap;
        /// <summary>
        /// Row width in bytes, rounded up to a multiple of 4. A width of 10 pixels gives 40.
        /// </summary>
        public int SubjectWidth;
        private BitmapData bitmapData;
        private Rectangle bounds;
        private bool drawing;

        public Bitmap Bitmap { get { return bitmap; } }

        /// <summary>
        /// The four byte fields overlap compositeValue, so a pixel can be read byte by byte in
        /// blue, green, red, alpha order, or as one int.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct PixelData
        {
            [FieldOffset(0)]
            public byte blue;
            [FieldOffset(1)]
            public byte green;
            [FieldOffset(2)]
            public byte red;
            [FieldOffset(3)]
            public byte alpha;

            [FieldOffset(0)]
            public int compositeValue;
        }

        private static Rectangle GetBounds(Bitmap bitmap)
        {
            GraphicsUnit gu = GraphicsUnit.Pixel;
            // Bounds are asked for in pixels and truncated to whole numbers.
            RectangleF b = bitmap.GetBounds(ref gu);
            return new Rectangle((int)b.X, (int)b.Y, (int)b.Width, (int)b.Height);

        }

        /// <summary>
        /// Bit-bangs pixels.
        /// </summary>
        public unsafe FastBitmap(int width, int height)
        {
            try
            {
                Initialize(new Bitmap(width, height, PixelFormat.Format32bppArgb));
            }
            catch (ArgumentException)
            {
                // The Bitmap constructor reports failure as ArgumentException, for example on very
                // large sizes. It is turned into InvalidOperationException here.
                throw new InvalidOperationException("ArgumentException in Bitmap constructor - could mean out-of-memory.");
            }
        }

        private unsafe void Initialize(Bitmap bitmap)
        {
            this.bitmap = bitmap;
            bounds = GetBounds(bitmap);
            SubjectWidth = bounds.Width * sizeof(PixelData);
            if (SubjectWidth % 4 != 0)
                SubjectWidth = 4 * ((SubjectWidth / 4) + 1);
        }

        /// <summary>
        /// BGRA
        /// </summary>
        public unsafe byte* pBase = null;

        /// <summary>
        /// Writes a single pixel into the locked bitmap; requires draw mode.
        /// </summary>
        public unsafe void SetPixel(int x, int y, Color color)
        {
            // Coordinates outside the bitmap are ignored without an error.
            if (x >= 0 && y >= 0 && x < bounds.Width && y < bounds.Height)
            {
                PixelData* pixel = PixelAt(x, y);
                pixel->red = color.R;
                pixel->green = color.G;
                pixel->blue = color.B;
                pixel->alpha = color.A;
            }
        }

        public unsafe void BeginDraw()
        {
            this.drawing = true;
            // The lock covers the whole bitmap and must be released by EndDraw before GDI+ drawing
            // or CreateGraphics can be used again.
            this.bitmapData = this.bitmap.LockBits(this.bounds, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            pBase = (byte*)bitmapData.Scan0.ToPointer();
        }

        public void EndDraw()
        {
            this.bitmap.UnlockBits(this.bitmapData);
            drawing = false;
        }

        public int Width { get { return bitmap.Width; } }
        public int Height { get { return bitmap.Height; } }
        public bool Drawing { get { return drawing; } }

        internal System.Drawing.Graphics CreateGraphics()
        {
            if (drawing)
                throw new InvalidOperationException("Cannot create graphics because the bitmap is currently locked.");

            return System.Drawing.Graphics.FromImage(bitmap);
        }

        internal void Dispose()
        {
            // The bitmap is passed by reference to Utility.DisposeAndNull.
            Utility.DisposeAndNull(ref bitmap);
        }
    }
}
