/*
 * Runs full-screen post-processing passes. Each Transfer draws a texture onto a destination render
 * target through a screen quad cached by size, using the given shader and blend state, then
 * rebinds the back buffer. It also hands out render targets by size from a growing list, marking
 * each one in use, and pairs two of them for ping-pong passes. Nothing here removes targets from
 * the list or clears InUse.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using Matrix = SlimDX.Matrix;
using SlimEngine.Resources;

namespace SlimEngine {
	public class PostProcessor : IDisposable {
		SceneObject screenQuad;
		Renderer renderer;
		ResourcePool pool;
		GeometryFactory factory;
		List<PPRenderTarget> usedRTs = new List<PPRenderTarget>();
		Dictionary<System.Drawing.Size, ScreenQuad> sqCache = new Dictionary<System.Drawing.Size, ScreenQuad>();	
		public PostProcessor(ResourcePool pool, Renderer renderer, GeometryFactory factory) {
			this.pool = pool;
			this.renderer = renderer;
			this.factory = factory;
		}

		SceneObject GetScreenQuad(IRenderTarget destination, DXTexture texture, IEffectShader shader, AlphaBlendState alphaBlending) {
			var ss2 = GetScreenQuad(destination.Size);
			// The cached quad is shared by every transfer of that size, so its material and effect
			// are overwritten on each call.
			ss2.Material = new ComplexMaterial(texture, alphaBlending);
			ss2.Material.AddressU0 = ss2.Material.AddressV0 = TextureAddress.Clamp;
			ss2.Effect = shader;
			return ss2;
		}

		public void Transfer(PingPongRT pp, IEffectShader shader, AlphaBlendState alphaBlending) {
			Transfer(pp.Source, pp.Destination, shader, alphaBlending);
			// Swap runs only after the draw, once Source has been read and Destination written.
			pp.Swap();
		}

		public void Transfer(DXTexture texture, IRenderTarget destination, IEffectShader shaderToUse, AlphaBlendState alphaBlending) {
			screenQuad = GetScreenQuad(destination, texture, shaderToUse, alphaBlending);
			destination.Activate();
			screenQuad.Render(renderer);
			// Each transfer ends with the back buffer active, so later drawing does not land in
			// the destination by accident.
			renderer.Device.BackBuffer.Activate();
		}

		public void Transfer(IRenderTarget source, IRenderTarget destination, IEffectShader shaderToUse, AlphaBlendState alphaBlending) {
			Transfer(source.Texture, destination, shaderToUse, alphaBlending);
		}

		PPRenderTarget CreateRenderTarget(System.Drawing.Size size) {
			var rt = new PPRenderTarget(pool.CreateRenderTarget(size.Width, size.Height, false, MultisampleType.None, 0, Usage.None, Pool.Default));
			usedRTs.Add(rt);
			return rt;
		}
		
		public PPRenderTarget GetRenderTarget(System.Drawing.Size size) {
			// A zero width or height is rejected before any search or creation happens.
			if (size.Width == 0 || size.Height == 0) throw new ArgumentOutOfRangeException("Cannot create rendertarget for size " + size);
			PPRenderTarget candidate = null;
			foreach(var rt in usedRTs) {
				if (rt.RT.Size.Equals(size)) {
					if (!rt.InUse) {
						candidate = rt;
						break;
					}
				}
			}
			// With no free target of this size, one is created and appended and the search
			// repeats. The second call finds the new unused target, so the recursion goes only one
			// level deep.
			if (candidate == null) {
				CreateRenderTarget(size);
				return GetRenderTarget(size);
			}
			candidate.InUse = true;
			return candidate;
		}

		public PingPongRT GetPingPongRT(System.Drawing.Size size) {
			// The first call marks its target in use, so the second call gets a different target
			// of the same size.
			return new PingPongRT(GetRenderTarget(size), GetRenderTarget(size));
		}

		ScreenQuad GetScreenQuad(System.Drawing.Size destinationSize) {
			ScreenQuad ret;
			if (sqCache.TryGetValue(destinationSize, out ret)) return ret;
			var q = factory.CreateScreenQuad(destinationSize);
			sqCache.Add(q.Size, q);
			return q;
		}

		public void Dispose() {
		}
	}
}
