/*
 * Builds, compiles and drives a Direct3D9 point-sprite particle effect whose HLSL lives in a C#
 * string. The constructor picks preprocessor macros from its flags, splices generated movement
 * code into the source, compiles it through the resource pool, binds the three textures and fills
 * the strobe arrays. Each frame, a caller sets time through SetCurrentTime and chooses a technique
 * with ActivateSparkRendering or ActivateMainParticleRendering. Drawing then happens between Begin
 * and End, which bracket the single pass p0 that both techniques define.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SlimEngine;
using SlimDX.Direct3D9;

namespace ZalraLix
{
	public class ParticleVertexShader
	{
		/// <summary>
		/// Token in Code that FillIn replaces with the movement HLSL; it appears twice, once inside
		/// the MOTION_BLUR block and once in the main path.
		/// </summary>
		const string codePlaceholder = "_InsertMovementCode_";
		/// <summary>
		/// Effect source. The vertex shader fades size and brightness near both ends of a
		/// particle's life. For example, with lifetime 10 and FadeOutRatio 0.2, fading starts at 8;
		/// at localTime 9 the brightness factor is min(1, 0.5*2) = 1 and size is 0.5+0.33 = 0.83.
		/// With ColorChanging, color blends to color2 between 50% and 60% of lifetime. Particles
		/// whose world y is below 0, or whose time lies outside [illuminationTime, lifetime], are
		/// pushed off screen. Motion blur stretches sprites by 1+|clip-space velocity|*factor, e.g.
		/// 1+5*0.22 = 2.1.
		/// </summary>
		public const string Code = @"

// After ANY change to this file:
// RE-TEST with VS 1.1!!

float Time;
float PreviousTime;

Texture HaloTexture;
Texture CenterTexture;
Texture SparkTexture;
sampler2D HaloSampler
{
	Texture=<HaloTexture>;

	MinFilter=Linear;
	MagFilter=Linear;
	MipFilter=None;
};
sampler2D CenterSampler
{
	Texture=<CenterTexture>;
	MinFilter=Linear;
	MagFilter=Linear;
	MipFilter=None;
};
sampler2D SparkSampler
{
	Texture=<SparkTexture>;

	MinFilter=Anisotropic;
	MagFilter=Anisotropic;
	MipFilter=None;
};

float SizeDecline=0;
float FadeInRatio=0;
float FadeOutRatio=0;
float StrobeFrequency[256];
float StrobeOffset[256];
float ParticleSizeFactor; // set by the cpu, for example: 0.42* RenderTargetHEight
// these parameters are filled in by SilmEngine:
float4x4 WorldViewProjection: WVP;
float4x4 World: World;
float4x4 Projection: Projection;
float4x4 View: View;
int rtwidth: RTWidth;
int rtheight: RTHeight;
bool ColorChanging;


static float2x2 baseScaleMatrix = {2, 0, 0, 1};
static float2x2 identityMatrix = {1, 0, 0, 1};

struct VS_OUTPUT
{
    float4 Position   : POSITION0; // the position ON SCREEN!!
	float4 Diffuse    : COLOR0; // the color on screen
	float2 tex0: TEXCOORD0; // generated automatically
float1 Size: PSIZE; // particle size, in pixels.
#ifdef MOTION_BLUR
	float2x2 ScaleMatrix: COLOR1; // 'It seems like every TEXCOORD-register I try to use is overwritten with texturecoordinates for the sprite.'
#endif
};



VS_OUTPUT Main( uniform float motionBlurFactor, uniform bool sparks,
float4 startPosition : Position0,
float4 startVelocity: Position1,
float1 lifetime: TEXCOORD0,
float1 illuminationTime: TEXCOORD1,
float1 brightness: TEXCOORD2,
float1 ParticleSize: TEXCOORD3,
float1 timeOffset: TEXCOORD4,
float1 mass: TEXCOORD5,
float4 color: Color0,
float4 color2: Color1,
float2 blinkData: TEXCOORD6
) // the input parameters here are the original vertex data, as written into our vertexbuffer (using the geometry object)
{
	float localTime=Time+timeOffset;
	// VERY IMPORTANT: when calculating speed/position. do not touch the w component of the vector. do the calculations only on xyz.  
	VS_OUTPUT Particle;
	Particle.Size = ParticleSize;

#ifndef DUMMY_VS
		float fadeInTime=lifetime*FadeInRatio; // von 0 bis zu dieser zeit wird fade-in durchgeführt
		float fadeOutTime=lifetime-lifetime*FadeOutRatio; // von dieser zeit bis lifetime wird fade-out druchgefüghrt

		float brightnessFactor = 1; // verändert on-screen-helligkeit und glühen. Nicht zu verwechseln mit brightness.
		float sizeFactor = 1;
		
		if (localTime>fadeOutTime) // fade out
		{
			brightnessFactor=min(1, ((lifetime-localTime)/(lifetime-fadeOutTime))*2); // map time to 1-0. brightness factor gets multiplied so that brightness fadeout starts later than size fadeout.
			sizeFactor = (lifetime-(localTime))/(lifetime-fadeOutTime);
		}
		else if (localTime<fadeInTime) // fade in
		{
			brightnessFactor=localTime/fadeInTime;
			sizeFactor = (localTime)/fadeInTime;
		}
		sizeFactor=min(sizeFactor+0.33, 1);
		Particle.Size*=sizeFactor;
		if (ColorChanging)
			color.rgb = lerp(color.rgb, color2, clamp(((localTime) / lifetime)*10-5, 0, 1));
		Particle.Diffuse=float4(color.r, color.g, color.b, brightnessFactor);
		
		if (sparks)
		{
			Particle.Size*=1.5; 
		}
else
	Particle.Size*=3.1;

		
#ifdef MOTION_BLUR
	// save values
	float currentTime = localTime;
	localTime = PreviousTime + timeOffset;
	// perform movement calculation
	_InsertMovementCode_
	// remember the position
	float4 previousProjectedPos = mul(Particle.Position, WorldViewProjection);
	// restore values
	localTime = currentTime;
#endif	
		_InsertMovementCode_

		
	

 if (mul(Particle.Position,World).y < 0)
 {
	Particle.Position.xyzw=-999999;
	Particle.Size = 0;
}

Particle.Position = mul(Particle.Position, WorldViewProjection);



#ifdef MOTION_BLUR


	float2 velocity = (Particle.Position - previousProjectedPos).xy;
	float scalarVelocity;
	//if (any(velocity))
	//if (false)
	{
		float angle;

		scalarVelocity = length(velocity);
		angle = -atan2(velocity.y, velocity.x);
		float cosA = cos(angle);
		float sinA = sin(angle);
		float2x2 rotationMatrix = { cosA, -sinA, sinA, cosA };
		float scaleFactor = 1+scalarVelocity*motionBlurFactor;
		Particle.ScaleMatrix =  mul(rotationMatrix, float2x2(1, 0, 0, scaleFactor));
		Particle.Size *= scaleFactor;
	}
	else
		Particle.ScaleMatrix = identityMatrix;

#endif


		

		


		
          // oder auch: color*clamp((lifetime-localTime+.6),0,1);

#ifdef BLOOM_PASS

			Particle.Size+=brightness;
			Particle.Size*=0.41;
			Particle.Diffuse.a*= 0.55; // preivously used: 0.5	
#endif
	

#ifdef TRANSFORM_POINTS
// from an xna example on gamedev - is this formula faster? >>> // Project the size into screen coordinates.
  //  Particle.Size = Particle.Size * Projection[1][1] / Particle.Position.w * 0.42 * rtheight / 2.0; // yes, it works, but it would need to be tweaked

		// formula: http://msdn.microsoft.com/en-us/library/bb147281(VS.85).aspx
		
	float4 eyeSpacePosition = mul(Particle.Position, View);
		float de = length(eyeSpacePosition);
		Particle.Size = Particle.Size*0.9 + ParticleSizeFactor * sqrt(1 / (de)); // original value: 0.9
		// Particle.Size = Particle.Size * rtheight * sqrt(1 / (de*8))*.7;
		// we should use the viewport height here, but when viewportsize==rendertargetsize, it doesnt matter.
#endif

		
		
		Particle.tex0 = 0; // has to be set, and is overwritten automatically
		
		if (blinkData[1]>0)
		{
			float s=sin((localTime)*blinkData[1]+blinkData[0]);
			Particle.Diffuse.a*=sign(s)*s*s;
		}		
	
	if (localTime>lifetime || localTime<illuminationTime) // switch the particle off
	{
		Particle.Position.w=0;
		Particle.Position.z=1;
	}

#else // DUMMY-PARTICLES only for testing
	Particle.Diffuse=float4(1, 0, 0, 0.5);
	
	Particle.Position = mul(startPosition, WorldViewProjection);
	float4 eyeSpacePosition = mul(Particle.Position, View);
	float de = length(eyeSpacePosition);
	Particle.Size = 2 + ParticleSizeFactor * sqrt(1 / (de)); // original value: 0.9
	Particle.tex0=0;
#endif
	return Particle;

}



// DO NOT remove this:
// some experimentation code:
// float dragsummand=((Time+1)*Time)*.2f;
//	startPosition.xyz=startPosition.xyz+velocity*Time-velocity*dragsummand-Time*float3(0,1,0);
	
//  /*+float4( (2.0/3.0)*sqrt(abs(lifetime-Time))*startVelocity.xyz ,0)*/
	// (2/3)*(time-lifetime)*sqrt(lifetime-time)*startVelocity
	// do NOT write (2/3) because this gets interpreted as int

	//Particle.Diffuse=color*max(.8,1.5-Time); 
	//Particle.Diffuse.g+=max(0,.5-Time);

/* unused ps code:
#ifdef MOTION_BLUR
	Tex.xy -= float2(0.5, 0.5);
	Tex.xy = mul(Tex.xy, scaleMatrix);
	Tex.xy += float2(0.5, 0.5); // possible optimization: shift the texture so that this step becomes unnecessary
#endif
// version 1: generate the center from the main texture by scaling texcoords
//	float4 center = tex2D(HaloTexture, (Tex-float2(0.5,0.5))*2 + float2(.5,.5));
//center.rgb*=0.5;
//center.rgb*=center.a;

#ifdef BLOOM_PASS
//Since it will not cost you more time I suggest you to use (0.3, 0.58, 0.12) as they are the coefficient needed to get the Y luminosity in a RGB pixel (Paul Bourke refers it as the pure B&W translation for RGB
//ret.a*=1-dot(ret.rgb, float3(0.3, 0.58, 0.12));
#endif
*/

float4 PS(float4 position: POSITION0,  float4 diffuse: COLOR0,  float2 Tex : TEXCOORD0, float size:PSIZE
#ifdef MOTION_BLUR
, float2x2 scaleMatrix: COLOR1
#endif
) : COLOR0
{
	float4 halo=tex2D(HaloSampler,Tex);
	if (halo.r==0)
		discard;
	float4 ret=float4(0,0,0,0);

	
#ifndef BLOOM_PASS // do not draw a particle center when bloom pass
//version 2: with multitexturing, replace above operation with only a tex lookup. */

//	 ret.a=ret.r*diffuse.a;
//	 ret.rgb = diffuse.rgb*ret.a;

	float4 center = tex2D(CenterSampler, Tex);
	
	ret.a=(halo.r)*diffuse.a;
	ret.rgb+=center.rgb;
#else
	ret.a=ret.r*diffuse.a;
#endif
	ret.rgb+=halo.rgb*diffuse.rgb;
	ret.rgb*=diffuse.a;
	return ret;
}

float4 SparkPS(float4 diffuse: COLOR0,  float2 Tex : TEXCOORD0, float size:PSIZE 
#ifdef MOTION_BLUR
, float2x2 scaleMatrix: COLOR1
#endif
): COLOR0
{

#ifdef MOTION_BLUR

	Tex.xy -= float2(0.5, 0.5);
	Tex.xy = mul(Tex.xy, scaleMatrix);
	Tex.xy += float2(0.5, 0.5); // possible optimization: shift the texture so that this step becomes unnecessary
#endif
#ifdef BLOOM_PASS
return float4(1, 0, 0, 1);
#endif
	float4 ret= tex2D(SparkSampler, Tex);
	 ret.a=ret.r*diffuse.a;
	 ret.rgb = diffuse.rgb*ret.a;
	return ret;
}

//ret.rgb+=0.25-pow(length(Tex-float2(.5,.5))*2,2);


technique MainParticles
{
    pass p0
    {
        vertexshader = compile VS_VERSION Main(0.22, false);
        pixelshader = compile ps_2_0 PS();
    }
} 

technique SparkParticles
{
	pass p0
	{
		vertexshader=compile VS_VERSION Main(0.4, true);
#ifdef BLOOM_PASS
	pixelshader = compile ps_2_0 PS();
#else
		pixelshader = compile ps_2_0 SparkPS();
#endif
	}
}

";
		public EffectShader shader;
        /// <summary>
        /// Records the flag given to the constructor; it is true only when the effect was compiled
        /// with MOTION_BLUR.
        /// </summary>
        public bool MotionBlur { get; private set; }

		/// <summary>
		/// Feeds the shader's PreviousTime, which the MOTION_BLUR path uses to recompute the
		/// earlier position that velocity is measured from.
		/// </summary>
		ShaderParameter<float> previousTimeParameter { get; set; }
        public ShaderParameter<float> SizeDecline { get; private set; }
        public ShaderParameter<float> FadeInRatioo { get; set; }
        public ShaderParameter<float> FadeOutRatio { get; set; }
        ShaderParameter<float> timeParameter;
        ShaderParameter<float> StrobeFrequencyArray;
        ShaderParameter<float> StrobeOffsetArray;

		/// <summary>
		/// Drives the shader's ColorChanging bool, which gates the color-to-color2 blend.
		/// </summary>
		public ShaderParameter<bool> ColorChanging { get; set; }
		
		
		

		public EffectHandle centerTextureHandle;
        public EffectHandle haloTextureHandle;


        


        /// <summary>
        /// motionBlur, bloomPass and scalePoints each add a preprocessor macro, so every
        /// combination yields a differently compiled effect; halo, center and spark are bound once
        /// here.
        /// </summary>
        public ParticleVertexShader(ResourcePool pool, MyDevice dev, DXTexture halo, DXTexture center, DXTexture spark, bool motionBlur, bool bloomPass, bool scalePoints)
		{
			List<Macro> macros = new List<Macro>();
			MotionBlur = motionBlur;
			if (motionBlur)
				macros.Add(new Macro { Definition = "1", Name = "MOTION_BLUR" });
			if (bloomPass)
				macros.Add(new Macro { Definition = "1", Name = "BLOOM_PASS" });
		
			if (scalePoints)
				macros.Add(new Macro { Definition = "1", Name = "TRANSFORM_POINTS" });
		

			// The VS_VERSION macro substitutes into both techniques' compile statements:
			// motion-blur builds use vs_2_0, all others vs_1_1.
			string vsVersion;
            if (motionBlur)
                vsVersion = "vs_2_0";
            else
                vsVersion = "vs_1_1";

			macros.Add(new Macro { Definition = vsVersion, Name = "VS_VERSION" });
			
			// FillIn must run before compilation so that no placeholder token reaches the HLSL
			// compiler.
			shader=pool.CompileEffectFromMemory(FillIn(Code), "Particle VS", macros);
			
			// The texture names must match the HLSL declarations exactly, because the samplers
			// refer to these textures by name.
			shader.SetTexture("CenterTexture", center);
			shader.SetTexture("HaloTexture", halo);
			shader.SetTexture("SparkTexture", spark);

			// Handles are looked up once here and reused by the setters. The names follow the HLSL
			// globals, not the C# property names such as FadeInRatioo.
			timeParameter=shader.GetParameter<float>("Time");
			previousTimeParameter = shader.GetParameter<float>("PreviousTime");
			SizeDecline=shader.GetParameter<float>("SizeDecline");
			FadeInRatioo=shader.GetParameter<float>("FadeInRatio");
			FadeOutRatio = shader.GetParameter<float>("FadeOutRatio");
			StrobeFrequencyArray = shader.GetParameter<float>("StrobeFrequency");
			StrobeOffsetArray = shader.GetParameter<float>("StrobeOffset");

			ColorChanging = shader.GetParameter<bool>("ColorChanging");


			

			


           
			// The array length comes from the compiled parameter's element count, which the HLSL
			// declares as 256, so both arrays match the shader.
			int elements=StrobeFrequencyArray.Elements;
            float[] freqs = new float[elements];
            float[] offs = new float[elements];

            for (int i = 0; i < elements; i++)
            {
				// Each slot gets a frequency from MyRandom.GetFloat(0.8f, 1.2f) and an offset from
				// MyRandom.GetRadian(), set once per constructed effect.
				freqs[i]= MyRandom.GetFloat(0.8f, 1.2f);
				offs[i]= MyRandom.GetRadian();
                
            }

			StrobeFrequencyArray.Set(freqs);
			StrobeOffsetArray.Set(offs);
			



			
		}

		/// <summary>
		/// Selects the technique that runs Main with motionBlurFactor 0.4 and sparks true, which
		/// scales size by 1.5 instead of 3.1. Without BLOOM_PASS it uses SparkPS; with BLOOM_PASS
		/// it uses PS.
		/// </summary>
		public void ActivateSparkRendering()
		{
			shader.SetTechnique("SparkParticles");
		}

		/// <summary>
		/// Selects the technique that runs Main with motionBlurFactor 0.22 and sparks false, paired
		/// with PS. In PS, alpha is halo.r times diffuse alpha, and color is (center +
		/// halo*diffuse) premultiplied by diffuse alpha.
		/// </summary>
		public void ActivateMainParticleRendering()
		{
			shader.SetTechnique("MainParticles");
		}

		

		


		/// <summary>
		/// string.Replace substitutes every occurrence, so both movement blocks receive the same
		/// code that writes Particle.Position.
		/// </summary>
		static string FillIn(string Code)
		{
			return ( Code.Replace(codePlaceholder, ParticleMovementDescription.GetVSCode("Particle.Position")));
		}

        

		/// <summary>
		/// time becomes Time, to which each vertex adds its timeOffset. previousTime becomes
		/// PreviousTime, used only by the motion-blur path. A null handle is skipped rather than
		/// set.
		/// </summary>
		public void SetCurrentTime(float time, float previousTime)
		{
			if (timeParameter != null)
			{
				timeParameter.Set(time);
			}
			if (previousTimeParameter != null)
				previousTimeParameter.Set(previousTime);
		}

		/// <summary>
		/// The parameter is looked up by name on each call. It feeds the TRANSFORM_POINTS size
		/// formula: with a size of 4, a factor of 400 and eye distance 16, the result is 4*0.9 +
		/// 400*sqrt(1/16) = 103.6.
		/// </summary>
		internal void SetParticleSizeFactor(double particleSizeFactor)
		{
			shader.GetParameter<float>("ParticleSizeFactor").Set((float)particleSizeFactor);
		}

		/// <summary>
		/// Uploads the renderer's parameters, then opens the effect and its only pass. The
		/// technique should already be chosen, and every call must be matched by End.
		/// </summary>
		public void Begin(Renderer ren)
		{

			// Runs before shader.Begin so that the values are set when the pass starts.
			shader.UpdateParameters(ren);
			shader.Begin(ren);
            shader.BeginPass(0);
		}

        /// <summary>
        /// Closes the pass before the effect, in the reverse order of Begin.
        /// </summary>
        public void End()
		{
			shader.EndPass();
			shader.End();
		}
	}
}
