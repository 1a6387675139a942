/*
 * Holds a technique name plus float and bool parameter values and applies them to an effect
 * shader. Setup switches the technique first, then pushes each stored value through its
 * parameter's Set.
 */
using System;
using System.Collections.Generic;

namespace SlimEngine {
    public class BasicShaderSetup : IShaderSetup {
        public string Technique = "";
        public readonly Dictionary<ShaderParameter<float>, float> FloatParameters = new Dictionary<ShaderParameter<float>, float>();
        public readonly Dictionary<ShaderParameter<bool>, bool> BoolParameters = new Dictionary<ShaderParameter<bool>, bool>();

        public BasicShaderSetup(string technique) {
            Technique = technique;
        }

        public BasicShaderSetup() {	// should be non-instantiable but is here for convenience
            Technique = "###";
        }

        public void Setup(IEffectShader shader) {
            var s = shader as EffectShader;
            // Any IEffectShader that is not an EffectShader is rejected with an exception rather
            // than ignored.
            if (s == null) throw new InvalidOperationException("Inapplicable to a " + shader);
            s.SetTechnique(Technique);
            // Single-value Set skips a value equal to the last one sent, so re-running Setup with
            // unchanged dictionaries sends nothing for those entries.
            foreach (var kvp in FloatParameters) kvp.Key.Set(kvp.Value);
            foreach (var kvp in BoolParameters) kvp.Key.Set(kvp.Value);
        }
    }
}
