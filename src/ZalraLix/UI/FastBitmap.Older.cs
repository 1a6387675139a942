/*
 * Gives direct pointer access to a bitmap's pixels. BeginDraw locks the whole bitmap as 32-bit
 * ARGB and keeps the scan start, SetPixel writes through that memory, and EndDraw unlocks it.
 * CreateGraphics refuses while the lock is held, so GDI+ drawing and pointer writes must not
 * overlap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ZalraLix.UI {
    public partial class FastBitmap {
        private Bitmap bitmap;
        public Bitmap Bitmap {
            get {
                return bitmap;
            }
        }

        /// <summary>
        /// Pack 1 keeps the struct at four bytes, in the blue, green, red, alpha order that 32bpp
        /// ARGB pixels have in memory.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
        public struct PixelData {
            public byte blue;
            public byte green;
            public byte red;
            public byte alpha;
        }

        /// <summary>
        /// The float bounds are truncated to whole pixels.
        /// </summary>
        private Rectangle GetBounds(Bitmap bitmap) {
            GraphicsUnit unit = GraphicsUnit.Pixel;
            RectangleF bound = bitmap.GetBounds(ref unit);

            return new Rectangle(
                (int)bound.X,
                (int)bound.Y,
                (int)bound.Width,
                (int)bound.Height
                );
        }

        private int SubjectWidth;
        private BitmapData bitmapData;
        private Rectangle bounds;
        private bool drawing;

        public bool Drawing {
            get { return drawing; }
        }

        public unsafe FastBitmap(int width, int height) {
            Initialize(new Bitmap(width, height, PixelFormat.Format32bppArgb));
        }

        public unsafe FastBitmap(Bitmap bitmap) {
            Initialize(bitmap);
        }

        private unsafe void Initialize(Bitmap bitmap) {
            this.bitmap = bitmap;
            this.bounds = GetBounds(bitmap);
            // Row width in bytes, rounded up to a multiple of 4; for example, width 3 gives 12.
            this.SubjectWidth = bounds.Width * sizeof(PixelData);

            if (SubjectWidth % 4 != 0) {
                SubjectWidth = 4 * ( SubjectWidth / 4 + 1 );
            }
        }

        /// <summary>
        /// Only valid between BeginDraw and EndDraw. Coordinates outside the bounds are ignored
        /// without error.
        /// </summary>
        public unsafe void SetPixel(int x, int y, Color color) {
            if (x < 0 || y < 0 || x >= bounds.Width || y >= bounds.Height)
                return;

            PixelData* pixel = PixelAt(x, y);
            pixel->red = color.R;
            pixel->green = color.G;
            pixel->blue = color.B;
            pixel->alpha = color.A;
        }

        private unsafe byte* pBase = null;

        public unsafe void BeginDraw() {
            drawing = true;

            // The pixel memory stays locked until EndDraw, and Scan0 points at the first row.
            bitmapData = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            pBase = (byte *)bitmapData.Scan0.ToPointer();
        }

        public void EndDraw() {
            bitmap.UnlockBits(bitmapData);
            drawing = false;
        }

        public int Width {
            get { return bitmap.Width; }
        }

        public int Height {
            get { return bitmap.Height; }
        }

        internal System.Drawing.Graphics CreateGraphics() {
            if (drawing)
                throw new Exception("Cannot create graphics because the bitmap is currently locked.");

            return System.Drawing.Graphics.FromImage(bitmap);
        }
    }
}
