using System.Drawing;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    /// <summary>
    /// The device's back buffer as a render target, together with the depth buffer the device
    /// created for it. Load takes both from the device again after a reset and makes the back
    /// buffer the current target, as the device does.
    /// </summary>
    public class BackBuffer : Resource, IRenderTarget
    {
        readonly MyDevice device;
        Surface surface;
        Surface depthStencil;

        internal BackBuffer(MyDevice device)
            : base("BackBuffer")
        {
            this.device = device;
            Load(device);
        }

        internal override void Load(MyDevice device)
        {
            surface = device.GetBackBuffer(0, 0);
            depthStencil = device.HasDepthStencilSurface ? device.DepthStencilSurface : null;
            var description = surface.Description;
            Size = new Size(description.Width, description.Height);
            base.Load(device);
            // A new or reset device draws into its back buffer, so that is the current target.
            Activate();
        }

        public Size Size { get; private set; }
        public Format Format { get { return surface.Description.Format; } }
        public Surface Surface { get { return surface; } }

        /// <summary>
        /// Null: the back buffer is no texture.
        /// </summary>
        public DXTexture Texture { get { return null; } }

        public void Activate()
        {
            if (device.CurrentRenderTarget != this)
            {
                device.SetRenderTarget(0, this);
                device.DepthStencilSurface = depthStencil;
            }
        }

        public void ActivateAndClear(Color clearColor)
        {
            Activate();
            var flags = ClearFlags.Target;
            if (depthStencil != null) flags |= ClearFlags.ZBuffer;
            device.Clear(flags, clearColor.ToArgb(), 1f, 0);
        }

        public override void Dispose()
        {
            if (surface != null) surface.Dispose();
            if (depthStencil != null) depthStencil.Dispose();
            surface = null;
            depthStencil = null;
            base.Dispose();
        }

        public override string ToString()
        {
            return "BackBuffer " + Size.Width + " * " + Size.Height;
        }
    }
}
