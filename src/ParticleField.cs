/*
 * Fills a million point-sprite particles on the CPU, uploads them to dynamic point-list geometry,
 * shifts them on each advance and draws them with fixed-function state. When doubleBuffered is
 * false, both geometry fields name one buffer, and AdvanceBuffers swaps it with itself.
 */
using ZalraLix.Graphics;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;

sealed class ParticleField {
	private SceneRenderer2 scene;
	private Geometry<CPUParticleVertex> renderGeometry;
	private Geometry<CPUParticleVertex> updateGeometry;
	private CPUParticleVertex[] particles;
	private DXTexture texture;
	private bool doubleBuffered;

	internal ParticleField(SceneRenderer2 scene) {
		this.scene = scene;
		int count = 1000000;
		particles = new CPUParticleVertex[count];
		for (int i = 0; i < particles.Length; i++) {
			// Each particle starts at radius 10 with the given angle range, raised by 10 on Y,
			// with size 0.3.
			MyRandom.GetVector3OnRadius(10f, 0f, 3.1415927f, out particles[i].Position);
			particles[i].Position = particles[i].Position + new Vector3(0f, 10f, 0f);
			particles[i].Size = 0.3f;
			// The random cache is rebuilt every 2000 particles, which is 500 times for a million.
			if (i % 2000 == 0) {
				MyRandom.RebuildCache();
			}
		}

		texture = scene.Pool.LoadTextureWithoutMipmapping(ResourceStrings.DecodeString(-412307478));
		Usage usage = Usage.Dynamic | Usage.Points | Usage.WriteOnly;
		updateGeometry = scene.Pool.CreateGeometry<CPUParticleVertex>(count, usage, PrimitiveType.PointList);
		if (doubleBuffered) {
			renderGeometry = scene.Pool.CreateGeometry<CPUParticleVertex>(count, usage, PrimitiveType.PointList);
		} else {
			renderGeometry = updateGeometry;
		}
		updateGeometry.SetData(particles, 0, 0);
	}

	internal void AdvanceBuffers() {
		Geometry<CPUParticleVertex> swap = renderGeometry;
		renderGeometry = updateGeometry;
		updateGeometry = swap;
		// Every particle moves 0.01 along X, then the whole array is uploaded again.
		for (int i = 0; i < particles.Length; i++) {
			particles[i].Position.X += 0.01f;
		}
		updateGeometry.SetData(particles, 0, 0);
	}

	internal void Draw() {
		scene.Renderer.SetTexture(0, texture);
		scene.Renderer.SetState(new PointSpriteState(true) { Scale = true });
		// With depth testing off and both shaders null, the points draw through the fixed pipeline
		// over whatever is already there.
		scene.Renderer.SetState(DepthBufferState.None);
		scene.Device.PixelShader = null;
		scene.Device.VertexShader = null;
		renderGeometry.Render(scene.Renderer);
	}
}
