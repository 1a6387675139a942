using System;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    /// <summary>
    /// A technique of an EffectShader, looked up once by name, with its number of passes.
    /// </summary>
    public class TechniqueHandle : IDisposable
    {
        public string Name { get; private set; }
        public EffectHandle Handle { get; private set; }
        public int NrPasses { get; private set; }

        public TechniqueHandle(EffectShader shader, string name)
        {
            Name = name;
            Handle = shader.effect.GetTechnique(name);
            // GetTechnique returns null for an unknown name, so this fails here with the technique
            // and shader names instead of later with a null handle.
            if (Handle == null)
                throw new ArgumentException("Cannot find technique " + name + " in " + shader.Name);
            NrPasses = shader.effect.GetTechniqueDescription(Handle).Passes;
        }

        public void Dispose()
        {
            if (Handle != null)
                Handle.Dispose();
            // Clearing the handle makes a second Dispose call do nothing.
            Handle = null;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
