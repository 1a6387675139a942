using System.Linq;
using SlimDX.Direct3D9;
using System.Drawing;

namespace SlimEngine
{
    /// <summary>
    /// Represents a font resource. This is class has no actual logic, but is used by the renderer to load fonts.
    /// </summary>
    public class FontResource : Resource
    {
        internal SlimDX.Direct3D9.Font font;
        private string fontFace;
        private int height;

        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// Nothing is created until Load is called; ResourcePool.CreateFont calls it immediately.
        /// </summary>
        public FontResource(string fontface, int height)
            : base("Font from " + fontface)
        {
            this.height = height;
            fontFace = fontface;
        }

        internal override void Load(MyDevice device)
        {
            // Width 0 lets the font choose a width proportional to height; mip levels 0 and weight
            // Normal are fixed.
            font = new SlimDX.Direct3D9.Font(device, height, 0, FontWeight.Normal, 0, false, CharacterSet.Default, Precision.Default, FontQuality.ClearType, PitchAndFamily.Default, fontFace);
        }

        public override void Dispose()
        {
            if (font != null)
                font.Dispose();
            // Cleared so a second Dispose skips the font, and Load can recreate it.
            font = null;
            base.Dispose();
        }
    }
}
