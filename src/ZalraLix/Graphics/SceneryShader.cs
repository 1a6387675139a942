/*
 * Draws terrain lit by many point lights by splitting the light list into batches that fit the
 * shader's light array and running the effect once per batch. The first batch uses pass 0, which
 * writes the textured surface with an ambient term; later batches use pass 1, which adds only
 * light contributions with additive blending. SetLightInfo must be called before Draw, since Draw
 * reads the stored list's count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimEngine;
using SlimDX.Direct3D9;
using ZalraLix.Graphics;
using SlimDX;
using System.Drawing;

namespace ZalraLix.Graphics {
    class SceneryShader : EffectFromMemoryShader
    {
        const int MaxNrLightsPS2 = 7;
        const int MaxNrLightsPS3 = 25;

        bool ps3used;
        /// <summary>
        /// Batch size for Draw: 25 lights when ps3used is set, otherwise 7.
        /// </summary>
        public int NrLightsPerPass {
            get {
                if (ps3used) return MaxNrLightsPS3;
                return 7;
            }
        }
        public void SetTexture(DXTexture tex) {
            SetTexture("GroundTexture", tex);
        }

        IList<LightInfo> lights;
        internal void SetLightInfo(IList<LightInfo> lights ) {
            this.lights = lights;
        }
        ShaderParameter<LightInfo> paramLights;
        ShaderParameter<int> nrUsedParam;
        /// <summary>
        /// With 10 lights and batches of 7, the first iteration begins pass 0 with lights 0 to 6,
        /// the second switches to pass 1 with lights 7 to 9 and four empty slots, and the loop
        /// stops at 14.
        /// </summary>
        public override void Draw(Renderer renderer, Action<PassInfo> action)
        {
            var kernelSize = NrLightsPerPass;
            // Math.Max makes one iteration run even with no lights, so the surface is still drawn
            // once with the ambient term.
            for (int start = 0; start < Math.Max(1, lights.Count); start += kernelSize) {
                if (start == 0) {
                    Begin(renderer);
                    BeginPass(0); // render reflection and ambient light (if it is at the beginning)
                }
                // Only the step from the first to the second batch switches passes; every later
                // batch stays in pass 1.
                if (start == kernelSize) {
                    EndPass();
                    BeginPass(1); // render lights with alpha blending
                }
                // A fresh array per batch leaves unused slots at their default, whose zero colour
                // adds nothing in the shader.
                var arr = new LightInfo[kernelSize];
                for (int i = 0; i < kernelSize; i++) {
                    if (start + i >= lights.Count) break;
                    arr[i] = lights[start + i];
                }
                paramLights.Set(arr);
                nrUsedParam.Set(kernelSize);

                // Pushes the parameter changes to the device before the caller's draw callback
                // runs for this batch.
                CommitChanges();
                action(new PassInfo());
            }
            EndPass();
            End();
        }

        /// <summary>
        /// Relies on the preprocessor names NR_LIGHTS, LOOP_END, VS_VERSION, PS_VERSION and
        /// AMBIENT_LIGHT, which have to be defined when the source is compiled. Each light adds
        /// Color*(Brightness/distance)^1.4, so brightness 2 at distance 4 contributes about 0.379
        /// of its colour. The two techniques differ only in pass 0's ambient term.
        /// </summary>
        private static string Code = @"

struct LightInfo // same definition as in c#
{
	float3 Position;
	float Brightness;
	float4 Color;
};

LightInfo Lights[NR_LIGHTS];
int NrUsedLights;

float3 SurfaceNormal=float3(0, 1, 0);
float4x4 World: World;
float4x4 WorldViewProjection: WVP;

Texture GroundTexture;
sampler2D Sampler
{
	Texture=<GroundTexture>;
	Minfilter=Linear;
	Magfilter=Linear;
	Mipfilter=Linear; // IMPORTANT! If you do not specify this, the value from the previous state is taken.
};

struct VS_OUTPUT
{
	float4 TransformedPosition: POSITION0;
	float2 TexCoord: TEXCOORD0;
	float3 WorldPosition: TEXCOORD1;
};	

VS_OUTPUT VS(float4 position: POSITION0, float4 texCoord: TEXCOORD0)
{
	VS_OUTPUT output;
	output.WorldPosition=mul(position,World).xyz;
	output.TransformedPosition = mul(position,WorldViewProjection);
	output.TexCoord = texCoord;
	return output;
}



float4 LightPS(uniform float ambientTerm, float2 Tex: TEXCOORD0, float3 worldPos: TEXCOORD1): COLOR0
{
	float4 result=0;
float distance;
float attenuation;
	for (int i=0; i < LOOP_END; i++)
	{																																																																													
		distance = length(Lights[i].Position-worldPos);
		attenuation = 1.0 / (distance);
		result+=Lights[i].Color*pow(attenuation*Lights[i].Brightness,1.4);
	}
	return tex2D(Sampler, Tex)*(result+ambientTerm);
}

technique ground
{
	pass p0
	{
		AlphaBlendEnable=false;
//	AlphaBlendEnable=true;
//		SrcBlend=One;
//		DestBlend=One;
		vertexshader=compile VS_VERSION VS();
		pixelshader = compile PS_VERSION LightPS(AMBIENT_LIGHT); // was: 0.029
	}
	pass p1
	{
		AlphaBlendEnable=true;
		SrcBlend=One;
		DestBlend=One;
		vertexshader=compile VS_VERSION VS();
		pixelshader = compile PS_VERSION LightPS(0);
	}}


technique mortars
{
	pass p0
	{
		AlphaBlendEnable=false;
//	AlphaBlendEnable=true;
//		SrcBlend=One;
//		DestBlend=One;
		vertexshader=compile VS_VERSION VS();
		pixelshader = compile PS_VERSION LightPS(0.2); // was: 0.029
	}
	pass p1
	{
		AlphaBlendEnable=true;
		SrcBlend=One;
		DestBlend=One;
		vertexshader=compile VS_VERSION VS();
		pixelshader = compile PS_VERSION LightPS(0);
	}}

";
    }
}
