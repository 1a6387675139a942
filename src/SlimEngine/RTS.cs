/*
 * Wraps a RenderToSurface helper for drawing into the top mip level of a texture. Begin and End
 * must be paired, and HasBegun is true only between them.
 */
using SlimDX.Direct3D9;

namespace SlimEngine {
	public class RTS {
		MyDevice device;
		Texture texture;

		internal RenderToSurface RenderToSurface { get; set; }
		internal bool HasBegun { get; set; }

		public void Begin() {
			RenderToSurface.BeginScene(texture.GetSurfaceLevel(0), device.Viewport);
			HasBegun = true;
		}

		public void End() {
			HasBegun = false;
			RenderToSurface.EndScene(Filter.Linear);
		}

		internal RTS(MyDevice device, Texture texture, RenderToSurface renderToSurf) {
			this.device = device;
			RenderToSurface = renderToSurf;
			this.texture = texture;
			HasBegun = false;
		}
	}
}
