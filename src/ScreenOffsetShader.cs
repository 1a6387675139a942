/*
 * Compiles a screen-space offset effect, optionally with one preprocessor macro, and keeps handles
 * to its parameters. Apply fills the two array parameters with iterations evenly spaced offsets
 * centred on zero, each one texel apart in width or in height. The two SetTechnique methods switch
 * between two named techniques, and the offset parameter handle is exposed for callers to set.
 */
using System;

internal sealed class ScreenOffsetShader
{
    #region Existing Fields and Properties.

    private SlimEngine.EffectShader effectShader;
    private SlimEngine.ShaderParameter<float> normalInterlacingX;
    private SlimEngine.ShaderParameter<float> normalInterlacingY;
    private SlimEngine.ShaderParameter<float> offsetParameter;
    /// <summary>
    /// The number of offsets. It must be odd, so that one offset sits at zero and the rest pair up
    /// around it.
    /// </summary>
    private int iterations = 13;

    #endregion

    #region Existing Constructors and Methods.

    public ScreenOffsetShader(SlimEngine.ResourcePool rp, bool applyVariant)
    {
        System.Collections.Generic.IList<SlimDX.Direct3D9.Macro> macros = null;
        if (applyVariant)
        {
            macros =
                new System.Collections.Generic.List<SlimDX.Direct3D9.Macro>()
                {
                    new SlimDX.Direct3D9.Macro() { Definition = ResourceStrings.DecodeString(-412291216), Name = ResourceStrings.DecodeString(-412291320) },
                };
        }

        this.effectShader =
            rp.CompileEffectFromMemory(
                ResourceStrings.DecodeString(-412291304),
                ResourceStrings.DecodeString(-412292097),
                macros);

        this.normalInterlacingX =
            this.effectShader.GetParameterBySemantic<float>(ResourceStrings.DecodeString(-412292214));

        this.normalInterlacingY =
            this.effectShader.GetParameterBySemantic<float>(ResourceStrings.DecodeString(-412292204));

        this.iterations = 13;

        this.SetOffsetParameter(this.effectShader.GetParameter<float>(ResourceStrings.DecodeString(-412292161)));
    }

    public SlimEngine.EffectShader GetEffect()
    {
        return this.effectShader;
    }

    public SlimEngine.ShaderParameter<float> GetOffsetParameter()
    {
        return this.offsetParameter;
    }

    private void SetOffsetParameter(SlimEngine.ShaderParameter<float> handle)
    {
        this.offsetParameter = handle;
    }

    public void SetTechniqueA()
    {
        this.effectShader.SetTechnique(ResourceStrings.DecodeString(-412292532));
    }

    public void SetTechniqueB()
    {
        this.effectShader.SetTechnique(ResourceStrings.DecodeString(-412292521));
    }

    private void UpdateOffsets(System.Drawing.Size size)
    {
        // An even count such as 4 would give offsets from -2 to 1, which is unbalanced, so it is
        // rejected.
        if ((this.iterations % 2) != 1)
        {
            throw new System.ArgumentException(ResourceStrings.DecodeString(-412292512));
        }

        var iteration = this.iterations;
        var xBlobs = new float[iteration];
        var yBlobs = new float[iteration];

        // Integer division truncates toward zero: 13 gives -13/2 = -6, so n + i runs from -6 to 6.
        var i = 0 - iteration;
        i /= 2;

        for (var n = 0; n < iteration; n += 1)
        {
            var randNumber = n + i;
            // Converts each step to texture coordinates. On a target 640 wide, -6 becomes -6/640 =
            // -0.009375.
            xBlobs[n] = ((float)randNumber) / ((float)size.Width);
            yBlobs[n] = ((float)randNumber) / ((float)size.Height);
        }

        this.normalInterlacingX.Set(xBlobs);
        this.normalInterlacingY.Set(yBlobs);
    }

    public void Apply(System.Drawing.Size size)
    {
        this.UpdateOffsets(size);
    }
    #endregion
}
