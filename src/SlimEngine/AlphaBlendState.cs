/*
 * Holds the alpha-blending settings that Renderer.SetState(AlphaBlendState) sends to the device:
 * blend enable, source and destination blend, blend factor, and the stage-0 alpha combiner. The
 * constructors fill in combiner defaults and set the marker field. The renderer rejects any
 * instance whose marker is still 0, which is what a parameterless struct value carries.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    public struct AlphaBlendState : State
    {
        /// <summary>
        /// Blending off, with One/One factors and an opaque white blend factor.
        /// </summary>
        public static readonly AlphaBlendState None = new AlphaBlendState(false, Blend.One, Blend.One);

        public bool AlphaBlendEnable;

        // this is just a sanity check to ensure that the parameterless constructor isnt called.
        public int NotInitializedCheck;

        public Blend SourceBlend;
        public Blend DestBlend;
        public Color4 BlendFactor;
        public TextureOperation AlphaOperation;
        public TextureArgument AlphaArg1;
        public TextureArgument AlphaArg2;

        /// <summary>
        /// Defaults the blend factor to opaque white (1,1,1,1).
        /// </summary>
        public AlphaBlendState(bool enabled, Blend sourceBlend, Blend destBlend) : this(enabled, sourceBlend, destBlend, new Color4(1, 1, 1, 1)) { }
        public AlphaBlendState(bool enabled, Blend sourceBlend, Blend destBlend, Color4 blendFactor)
        {
            AlphaBlendEnable = enabled;
            SourceBlend = sourceBlend;
            DestBlend = destBlend;
            BlendFactor = blendFactor;
            AlphaArg1 = TextureArgument.Texture;
            AlphaArg2 = TextureArgument.Diffuse;
            AlphaOperation = TextureOperation.SelectArg1;

            
            // Any nonzero value passes the check in Renderer.SetState.
            NotInitializedCheck = 1;
        }

        /// <summary>
        /// Compares every setting but NotInitializedCheck, so two constructed states with equal
        /// settings are equal.
        /// </summary>
        public bool Equals(ref AlphaBlendState other)
        {
            return AlphaBlendEnable == other.AlphaBlendEnable
                && SourceBlend == other.SourceBlend
                && DestBlend == other.DestBlend
                && BlendFactor == other.BlendFactor
                && AlphaOperation == other.AlphaOperation
                && AlphaArg1 == other.AlphaArg1
                && AlphaArg2 == other.AlphaArg2;
        }
    }
}
