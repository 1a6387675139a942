/*
 * Runs a two-pass separable blur as a Direct3D 9 effect compiled from the embedded source: one
 * technique blurs along x, the other along y, and both use the same 13 weights and are scaled by
 * BloomScale. The constructor compiles the effect, optionally with linear sampling, and looks up
 * the two offset arrays and the scale parameter. Update fills the offset arrays from the size of
 * the texture being blurred. ActivateHorizontalBlur or ActivateVerticalBlur chooses which
 * direction the next draw uses.
 */
using System;
using System.Collections.Generic;
using SlimEngine;
using ZalraLix;
using System.Drawing;
using SlimDX.Direct3D9;

namespace ZalraLix {
    class BloomShader {
        /// <summary>
        /// Each technique sums 13 samples taken at the offsets supplied from C#. The weights are
        /// symmetric, peak at the centre and add up to about 0.999, so the result keeps nearly the
        /// input brightness before BloomScale is applied. When FILTERING is defined the sampler
        /// reads with linear filtering, otherwise with none.
        /// </summary>
        const string code = @"sampler Texture
{
#ifdef FILTERING
	MinFilter = Linear;
	MagFilter = Linear;
	MipFilter = Linear;
#else
	MinFilter = None;
	MagFilter = None;
	MipFilter = None;
#endif
};
float BloomScale=1;
static const int kernelSize=13;
float HoriTexelKernel[kernelSize]: HoriTexelKernel;
float VertiTexelKernel[kernelSize]: VertiTexelKernel;
static const float BlurWeights[kernelSize] = 
{
    0.002216,
    0.008764,
    0.026995,
    0.064759,
    0.120985,
    0.176033,
    0.199471,
    0.176033,
    0.120985,
    0.064759,
    0.026995,
    0.008764,
    0.002216
};

float4 HorizontalBloom( float2 Tex : TEXCOORD0 ) : COLOR0
{
    float4 Color = 0;
    for (int i = 0; i < kernelSize; i++)
    {    
        Color += tex2D( Texture, Tex + float2(HoriTexelKernel[i],0) ) * BlurWeights[i];
    }
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[0],0) ) * BlurWeights[0];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[1],0) ) * BlurWeights[1];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[2],0) ) * BlurWeights[2];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[3],0) ) * BlurWeights[3];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[4],0) ) * BlurWeights[4];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[5],0) ) * BlurWeights[5];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[6],0) ) * BlurWeights[6];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[7],0) ) * BlurWeights[7];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[8],0) ) * BlurWeights[8];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[9],0) ) * BlurWeights[9];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[10],0) ) * BlurWeights[10];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[11],0) ) * BlurWeights[11];
//Color += tex2D( Texture, Tex + float2(HoriTexelKernel[12],0) ) * BlurWeights[12];

    return Color * BloomScale;
}
float4 VerticalBloom( float2 Tex : TEXCOORD0 ) : COLOR0
{
    float4 Color = 0;
    for (int i = 0; i < kernelSize; i++)
    {    
        Color += tex2D( Texture, Tex + float2(0,VertiTexelKernel[i]) ) * BlurWeights[i]; 
    }
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[0]) ) * BlurWeights[0];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[1]) ) * BlurWeights[1];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[2]) ) * BlurWeights[2];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[3]) ) * BlurWeights[3];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[4]) ) * BlurWeights[4];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[5]) ) * BlurWeights[5];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[6]) ) * BlurWeights[6];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[7]) ) * BlurWeights[7];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[8]) ) * BlurWeights[8];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[9]) ) * BlurWeights[9];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[10]) ) * BlurWeights[10];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[11]) ) * BlurWeights[11];
//Color += tex2D( Texture, Tex + float2(0, VertiTexelKernel[12]) ) * BlurWeights[12];
    return Color * BloomScale;
}

technique THorizontalBloom
{
	pass P0
	{   
		pixelshader = compile ps_2_0 HorizontalBloom();
	}
}
technique TVerticalBloom
{
	pass P0 {    

pixelshader = compile ps_2_0 VerticalBloom(); }
}


";

        public const int NrPasses = 2;
        EffectShader shader;
        ShaderParameter<float> horizontalTexelKernel;
        ShaderParameter<float> verticalTexelKernel;
        public EffectShader Shader { get { return shader; } }

        /// <summary>
        /// Multiplier applied to the summed samples in both techniques; the effect source gives it
        /// a default of 1.
        /// </summary>
        public ShaderParameter<float> Scale { get; private set; }

        /// <summary>
        /// Must equal the kernelSize constant in the effect source, because the offset arrays
        /// written here fill 13-element shader arrays.
        /// </summary>
        int kernelSize = 13;
        public BloomShader(ResourcePool pool, MyDevice dev, bool filtering) {
            // Without filtering the define list stays null, so the effect is compiled without
            // FILTERING and the sampler takes its unfiltered branch.
            IList<Macro> defines = null;
            if(filtering){
                var list = new List<Macro>();
                list.Add(new Macro() { Definition = "1", Name = "FILTERING" });
                defines = list;
            }
            shader = pool.CompileEffectFromMemory(code, "Bloom Shader"
                , defines
                );
            // Looked up by semantic; the effect declares the two offset arrays with semantics that
            // match these strings.
            horizontalTexelKernel = shader.GetParameterBySemantic<float>("HoriTexelKernel");
            verticalTexelKernel = shader.GetParameterBySemantic<float>("VertiTexelKernel");
            kernelSize = 13;
            Scale = shader.GetParameter<float>("BloomScale");
        }

        public void ActivateHorizontalBlur() {
            shader.SetTechnique("THorizontalBloom");
        }
        public void ActivateVerticalBlur() {
            shader.SetTechnique("TVerticalBloom");
        }

        /// <summary>
        /// Builds per-tap offsets in texture-coordinate units, one whole texel apart and centred on
        /// zero, and uploads them for both techniques.
        /// </summary>
        private void UpdateTexelKernels(Size currentTextureSize) {

            // An even size would leave no centre tap, so the offsets could not be symmetric about
            // the sampled pixel.
            if (kernelSize % 2 != 1)
            {
                throw new Exception("Kernel size must be odd.");
            }

            float[] horKernel = new float[kernelSize];
            float[] vertKernel = new float[kernelSize];

            // Integer division truncates toward zero, so with 13 taps start is -6 and the offsets
            // run from -6 to +6 texels.
            int start = -kernelSize / 2;

            for (int i = 0; i < kernelSize; i++)
            {
                int x = i + start;
                // Dividing by the size turns texels into texture coordinates: for a 256-wide
                // texture, tap 0 gets -6/256 = -0.0234375 and tap 6 gets 0.
                horKernel[i] = x/(float)currentTextureSize.Width;
                vertKernel[i] = x/(float)currentTextureSize.Height;
            }
            horizontalTexelKernel.Set(horKernel);
            verticalTexelKernel.Set(vertKernel);
        }

        /// <summary>
        /// Pass the size of the texture being blurred whenever it changes; with a different size
        /// the taps would be spaced wrongly.
        /// </summary>
        public void Update(Size inputRTSize) {
            UpdateTexelKernels(inputRTSize);
        }
    }
}
