using System;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    /// <summary>
    /// An effect compiled from HLSL source held in memory. The source is kept, so Load compiles it
    /// again after a device reset.
    /// </summary>
    public class EffectFromMemoryShader : EffectShader
    {
        readonly string code;
        readonly Macro[] macros;

        /// <summary>
        /// Compiles at once; compilation errors throw a SlimException.
        /// </summary>
        public EffectFromMemoryShader(MyDevice device, string code, string name, Macro[] macros)
            : base(name)
        {
            if (device == null) throw new ArgumentNullException("device");
            this.code = code;
            this.macros = macros;
            Load(device);
        }

        internal override void Load(MyDevice device)
        {
            string errors;
            effect = Effect.FromString(device, code, macros, null, null, ShaderFlags.None, null, out errors);
            if (effect == null)
                throw new SlimException("Cannot compile effect " + Name + ": " + errors);
            base.Load(device);
        }

        public override void Draw(Renderer renderer, Action<PassInfo> action, IShaderSetup setup)
        {
            Draw(renderer, action);
        }

        /// <summary>
        /// Runs the action once per pass of the current technique; override this or the overload
        /// with a setup to draw the passes differently.
        /// </summary>
        public virtual void Draw(Renderer renderer, Action<PassInfo> action)
        {
            base.Draw(renderer, action, null);
        }
    }
}
