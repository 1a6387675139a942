using SlimDX.Direct3D9;

namespace SlimEngine.Resources
{
    /// <summary>
    /// A D3DX sprite, which batches 2D drawing such as text.
    /// </summary>
    public class SpriteResource : Resource
    {
        public Sprite sprite;

        public SpriteResource()
            : base("Sprite")
        {
        }

        internal override void Load(MyDevice device)
        {
            sprite = new Sprite(device);
            base.Load(device);
        }

        public override void Dispose()
        {
            if (sprite != null) sprite.Dispose();
            sprite = null;
            base.Dispose();
        }
    }
}
