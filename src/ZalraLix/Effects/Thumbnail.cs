using System;
using System.Drawing;

namespace ZalraLix.Effects
{
    /// <summary>
    /// The preview image of an effect, as the thumbnail cache stores and saves it.
    /// </summary>
    [Serializable]
    public sealed class Thumbnail
    {
        private readonly Bitmap bitmap;

        /// <summary>
        /// Takes the bitmap as given, without a copy.
        /// </summary>
        public Thumbnail(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public Bitmap Bitmap
        {
            get { return bitmap; }
        }
    }
}
