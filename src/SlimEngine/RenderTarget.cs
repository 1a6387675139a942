/*
 * Represents an off-screen colour target backed by an EmptyTexture, with an optional depth-stencil
 * surface bound alongside it. Construction stores the texture parameters and calls Load, which
 * builds the texture and caches its size. Activate binds both surfaces to the device, and
 * ActivateAndClear also clears them.
 */
using System;
using SlimDX.Direct3D9;
using SlimEngine.Resources;
using System.Drawing;

namespace SlimEngine {
	public class RenderTarget : Resource, IRenderTarget {
		MyDevice device;
		public DXTexture Texture { get; set; }
		internal Surface DepthStencil { get; set; }
		int width;
		int height;
		Usage usage;
		Format format;
		Pool pool;

		public bool IsMultisampled { get { return false; } }

		bool HasZBuffer { get { return DepthStencil != null; } }

		internal RenderTarget(MyDevice device, int width, int height, Usage usage, Format format, Pool pool, Surface depthSurface) : base("RT") {
			this.width = width;
			this.height = height;
			this.usage = usage;
			this.format = format;
			this.pool = pool;
			DepthStencil = depthSurface;
			Load(device);
			if (device == null) throw new ArgumentNullException("device");
			this.device = device;
		}

		internal override void Load(MyDevice device) {
			Texture = new EmptyTexture(device, "Empty Texture", width, height, usage, format, pool);
			Size = Texture.Size;
		}

		public void Activate() {
			// Rebinding is skipped when this target is already current, which also leaves the
			// depth-stencil binding untouched.
			if (device.CurrentRenderTarget != this) {
				device.SetRenderTarget(0, this);
				// A target without its own depth surface unbinds any earlier one rather than
				// inheriting it.
				if (DepthStencil == null) device.DepthStencilSurface = null;
				else device.DepthStencilSurface = DepthStencil;
			}
		}

		public void ActivateAndClear(System.Drawing.Color clearColor) {
			Activate();
			var cf = ClearFlags.Target;
			// Depth is cleared to 1 and stencil to 0 only when a depth surface exists; otherwise
			// only colour is cleared.
			if (HasZBuffer) cf |= ClearFlags.ZBuffer;
			device.Clear(cf, clearColor.ToArgb(), 1, 0);
		}

		public override string ToString() {
			if (Texture != null && Texture.GetOnlySurface() != null) return "RT " + Texture.Size.Width + " * " + Texture.Size.Height;
			return "RT";
		}

		public override void Dispose() {
			if (Texture != null) Texture.Dispose();
			Texture = null;
			base.Dispose();
		}

		public System.Drawing.Size Size { get; private set; }
		/// <summary>
		/// Format is read from the texture's surface on each call, not taken from the stored
		/// constructor format.
		/// </summary>
		public Format Format { get { return Surface.Description.Format; } }
		public Surface Surface { get { return Texture.GetOnlySurface(); } }
	}
}
