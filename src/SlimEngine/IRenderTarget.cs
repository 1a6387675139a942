using System.Drawing;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    /// <summary>
    /// A surface the device can draw into: the back buffer or a texture.
    /// </summary>
    public interface IRenderTarget
    {
        Size Size { get; }
        Format Format { get; }
        Surface Surface { get; }

        /// <summary>
        /// The texture behind the surface, or null when there is none (the back buffer).
        /// </summary>
        DXTexture Texture { get; }

        /// <summary>
        /// Makes this the device's render target, with its own depth buffer or none.
        /// </summary>
        void Activate();

        void ActivateAndClear(Color clearColor);
    }
}
