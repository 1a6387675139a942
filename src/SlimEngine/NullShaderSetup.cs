/*
 * A shared do-nothing setup that lets a shader begin with whatever technique is already set.
 */
namespace SlimEngine {
    public class NullShaderSetup : IShaderSetup {
        protected NullShaderSetup() { }
        public void Setup(IEffectShader shader) {
        }
        public static readonly IShaderSetup Instance = new NullShaderSetup();
    }
}
