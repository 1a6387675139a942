// Stand-in for CapturedFrame of the project's customised AviFile wrapper (namespace AviFile).
// Written from its callers: one rendered frame in memory, handed from the renderer to the video
// writers. The project's CapturedFrameBuffer derives from it, sets the size and format, and
// hands out the pixel memory.
using System;
using System.Drawing.Imaging;

namespace AviFile
{
    public abstract class CapturedFrame : IDisposable
    {
        private volatile bool inUse;

        /// <summary>
        /// Set while a writer still needs the frame; a pool reuses frames that are not in use.
        /// </summary>
        public bool InUse
        {
            get { return inUse; }
            set { inUse = value; }
        }

        public int FrameNr { get; set; }
        public int Width { get; protected set; }
        public int Height { get; protected set; }

        /// <summary>
        /// Bytes from one row to the next, top row first.
        /// </summary>
        public int Stride { get; protected set; }
        public PixelFormat PixelFormat { get; protected set; }

        /// <summary>
        /// The first byte of the top row, and the stride.
        /// </summary>
        public abstract void GetDataPointer(out IntPtr data, out int stride);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
