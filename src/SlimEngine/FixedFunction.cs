using System;

namespace SlimEngine
{
    /// <summary>
    /// Draws with the fixed-function pipeline: no shaders are bound and the geometry is drawn in
    /// one pass. SceneObject uses it when no effect is set.
    /// </summary>
    public class FixedFunction : IEffectShader
    {
        public void Begin(Renderer renderer, IShaderSetup setup)
        {
            renderer.Device.VertexShader = null;
            renderer.Device.PixelShader = null;
        }

        public void Draw(Renderer renderer, Action<PassInfo> action, IShaderSetup setup)
        {
            action(new PassInfo());
        }

        public void End()
        {
        }
    }
}
