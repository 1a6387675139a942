using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine.Resources;

namespace SlimEngine.Renderables
{
    /// <summary>
    /// Draws text in screen pixels with a font through a sprite. Calls to Render go between Begin
    /// and End.
    /// </summary>
    public class RenderableText
    {
        readonly SpriteResource sprite;
        readonly FontResource font;

        public RenderableText(SpriteResource sprite, FontResource font)
        {
            this.sprite = sprite;
            this.font = font;
        }

        public void Begin()
        {
            Begin(SpriteFlags.AlphaBlend);
        }

        public void Begin(SpriteFlags flags)
        {
            sprite.sprite.Begin(flags);
        }

        /// <summary>
        /// Draws text with its top left corner at (x, y); color is ARGB.
        /// </summary>
        public void Render(string text, int x, int y, int color)
        {
            font.font.DrawString(sprite.sprite, text, x, y, new Color4(color));
        }

        public void End()
        {
            sprite.sprite.End();
        }
    }
}
