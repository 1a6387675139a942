using System;
using System.Collections.Generic;
using SlimDX.Direct3D9;
using SlimEngine;

/// <summary>
/// The shader that draws particles (stars, sparks, tails) as point sprites. The vertex shader
/// moves each particle from its start position and velocity to the current time, the movement
/// code coming from ParticleMovementDescription so that it matches the CPU; the particle fades in,
/// fades out over the last part of its life, blinks and changes colour as its vertex says. Each
/// drawn particle group carries its own setup (ParticleGroupSetup) with its time values.
/// </summary>
internal sealed class TailEffect : IEffectShader
{
    /// <summary>
    /// Stands for the movement code in the source.
    /// </summary>
    private const string MovementPlaceholder = "_InsertMovementCode_";

    /// <summary>
    /// Period of the sawtooth time that animates the noise of glittering sparks, in milliseconds.
    /// </summary>
    private const double SawtoothPeriod = 1000.0;

    private const string Source = @"
float Time;
float PreviousTime;
float FadeInRatio = 0.05;
float FadeOutRatio = 0.37;
float MassFactor = 1;
float Contrast = 1;
float FogDensity = 0;
float Sawtooth = 0;
bool RandomRotation = false;
float ParticleSizeFactor = 400;
float4x4 WorldViewProjection : WVP;
float4x4 World : World;
float4x4 View : View;

Texture HaloTexture;
Texture CenterTexture;
Texture NoiseTexture;
sampler2D HaloSampler = sampler_state { Texture = <HaloTexture>; MinFilter = Linear; MagFilter = Linear; MipFilter = None; };
sampler2D CenterSampler = sampler_state { Texture = <CenterTexture>; MinFilter = Linear; MagFilter = Linear; MipFilter = None; };
sampler2D NoiseSampler = sampler_state { Texture = <NoiseTexture>; MinFilter = Linear; MagFilter = Linear; MipFilter = None; AddressU = Wrap; AddressV = Wrap; };

struct VS_OUTPUT
{
    float4 Position : POSITION0;
    float4 Diffuse : COLOR0;
    float2 Tex : TEXCOORD0;
    float2 Extra : TEXCOORD1;   // x: texture rotation, y: fog distance
    float Size : PSIZE;
};

VS_OUTPUT Main(uniform bool sparks,
    float4 startPosition : POSITION0,
    float4 startVelocity : POSITION1,
    float1 lifetime : TEXCOORD0,
    float1 illuminationTime : TEXCOORD1,
    float1 brightness : TEXCOORD2,
    float1 ParticleSize : TEXCOORD3,
    float1 timeOffset : TEXCOORD4,
    float1 mass : TEXCOORD5,
    float4 color : COLOR0,
    float4 color2 : COLOR1,
    float2 blinkData : TEXCOORD6)
{
    VS_OUTPUT Particle;
    float localTime = Time + timeOffset;
    mass *= MassFactor;

    float fadeInTime = lifetime * FadeInRatio;
    float fadeOutTime = lifetime - lifetime * FadeOutRatio;
    float alpha = 1;
    float sizeFactor = 1;
    if (localTime > fadeOutTime)
    {
        alpha = min(1, (lifetime - localTime) / (lifetime - fadeOutTime) * 2);
        sizeFactor = (lifetime - localTime) / (lifetime - fadeOutTime);
    }
    else if (localTime < fadeInTime)
    {
        alpha = localTime / fadeInTime;
        sizeFactor = localTime / fadeInTime;
    }
    Particle.Size = ParticleSize * min(sizeFactor + 0.33, 1) * (sparks ? 1.5 : 3.1);

    // color2 is the colour a colour-changing star turns to in the second half of its life.
    float4 c = lerp(color, color2, saturate(localTime / lifetime * 10 - 5));
    Particle.Diffuse = float4(c.rgb * (1 + brightness), alpha);

    " + MovementPlaceholder + @"

    if (mul(Particle.Position, World).y < 0)
    {
        Particle.Position = -999999;
        Particle.Size = 0;
    }
    float4 eyePosition = mul(mul(Particle.Position, World), View);
    float dist = length(eyePosition.xyz);
    Particle.Position = mul(Particle.Position, WorldViewProjection);
    Particle.Size = Particle.Size * 0.9 + ParticleSizeFactor * sqrt(1 / max(dist, 1));
#ifdef FIXED_SIZE
    Particle.Size = ParticleSize;
#endif

    if (blinkData.y > 0)
    {
        float s = sin(localTime * blinkData.y + blinkData.x);
        Particle.Diffuse.a *= s * s;
    }
    if (localTime > lifetime || localTime < illuminationTime)
    {
        Particle.Position.w = 0;
        Particle.Position.z = 1;
    }
    Particle.Tex = 0;
    Particle.Extra = float2(RandomRotation ? blinkData.x : 0, dist);
    return Particle;
}

float2 Rotate(float2 tex, float angle)
{
    float s = sin(angle), c = cos(angle);
    tex -= 0.5;
    return float2(tex.x * c - tex.y * s, tex.x * s + tex.y * c) + 0.5;
}

float4 Finish(float4 ret, float dist)
{
    ret.rgb = pow(saturate(ret.rgb), Contrast);
    ret *= exp(-FogDensity * dist);
    return ret;
}

float4 PS(float4 diffuse : COLOR0, float2 tex : TEXCOORD0, float2 extra : TEXCOORD1) : COLOR0
{
    tex = Rotate(tex, extra.x);
    float4 halo = tex2D(HaloSampler, tex);
#ifdef TEXTURED
    float4 ret = halo * diffuse;
    ret.rgb *= diffuse.a;
#else
    float4 center = tex2D(CenterSampler, tex);
    float4 ret = float4(center.rgb + halo.rgb * diffuse.rgb, halo.r * diffuse.a);
    ret.rgb *= diffuse.a;
#endif
    return Finish(ret, extra.y);
}

float4 SparkPS(float4 diffuse : COLOR0, float2 tex : TEXCOORD0, float2 extra : TEXCOORD1) : COLOR0
{
    float4 ret = tex2D(HaloSampler, Rotate(tex, extra.x));
    float glitter = tex2D(NoiseSampler, tex + Sawtooth).r;
    ret.a = ret.r * diffuse.a * (0.5 + glitter);
    ret.rgb = diffuse.rgb * ret.a;
    return Finish(ret, extra.y);
}

technique MainParticles
{
    pass p0
    {
        VertexShader = compile VS_VERSION Main(false);
        PixelShader = compile PS_VERSION PS();
    }
}

technique SparkParticles
{
    pass p0
    {
        VertexShader = compile VS_VERSION Main(true);
        PixelShader = compile PS_VERSION SparkPS();
    }
}
";

    private readonly EffectShader shader;
    private readonly ShaderParameter<float> time;
    private readonly ShaderParameter<float> previousTime;
    private readonly ShaderParameter<float> fadeOutRatio;
    private readonly ShaderParameter<float> massFactor;
    private readonly ShaderParameter<bool> randomRotation;
    private readonly ShaderParameter<float> contrast;
    private readonly ShaderParameter<float> fogDensity;
    private readonly ShaderParameter<float> sawtooth;

    /// <summary>
    /// halo and center make up a star, noise makes sparks glitter. textured draws the halo
    /// texture as it is, tinted, instead of a star; scalePoints sizes the points by distance.
    /// </summary>
    public TailEffect(ResourcePool pool, DXTexture halo, DXTexture center, DXTexture noise, bool useShaderModel3, bool textured, bool scalePoints)
    {
        var macros = new List<Macro>();
        macros.Add(new Macro { Name = "VS_VERSION", Definition = useShaderModel3 ? "vs_3_0" : "vs_2_0" });
        macros.Add(new Macro { Name = "PS_VERSION", Definition = useShaderModel3 ? "ps_3_0" : "ps_2_0" });
        if (textured)
            macros.Add(new Macro { Name = "TEXTURED", Definition = "1" });
        if (!scalePoints)
            macros.Add(new Macro { Name = "FIXED_SIZE", Definition = "1" });

        string code = Source.Replace(MovementPlaceholder, ParticleMovementDescription.GetVSCode("Particle.Position"));
        shader = pool.CompileEffectFromMemory(code, "TailEffect", macros);
        shader.SetTexture("HaloTexture", halo);
        shader.SetTexture("CenterTexture", center);
        shader.SetTexture("NoiseTexture", noise);

        time = shader.GetParameter<float>("Time");
        previousTime = shader.GetParameter<float>("PreviousTime");
        fadeOutRatio = shader.GetParameter<float>("FadeOutRatio");
        massFactor = shader.GetParameter<float>("MassFactor");
        randomRotation = shader.GetParameter<bool>("RandomRotation");
        contrast = shader.GetParameter<float>("Contrast");
        fogDensity = shader.GetParameter<float>("FogDensity");
        sawtooth = shader.GetParameter<float>("Sawtooth");
    }

    /// <summary>
    /// The exponent applied to the drawn colours.
    /// </summary>
    public ShaderParameter<float> GetContrastParameter()
    {
        return contrast;
    }

    /// <summary>
    /// How fast particles fade with their distance from the camera.
    /// </summary>
    public ShaderParameter<float> GetFogDensityParameter()
    {
        return fogDensity;
    }

    /// <summary>
    /// Sets the time of the sawtooth (0 to 1 each second) that animates the glitter.
    /// </summary>
    public void SawtoothTime(double totalMilliseconds)
    {
        double phase = totalMilliseconds % SawtoothPeriod;
        if (phase < 0)
            phase += SawtoothPeriod;
        sawtooth.Set((float)(phase / SawtoothPeriod));
    }

    /// <summary>
    /// A new, empty setup for one particle group.
    /// </summary>
    public static ParticleGroupSetup CreateSetup()
    {
        return new ParticleGroupSetup();
    }

    /// <summary>
    /// Fills the setup of a particle group for this frame: the technique of its type, its time
    /// and the previous frame's (both in seconds, plus the active age offset in milliseconds),
    /// the part of the life over which it fades out, whether its sprites turn randomly, and the
    /// value of its timing (the mass of its particles), which scales the air drag.
    /// </summary>
    public void UpdateSetup(ParticleGroupSetup setup, ZalraLix.ParticleTypeEnum type, float frameTime, float previousFrameTime, float fadeOut, bool randomTextureRotation, float timingValue, int activeAgeOffset)
    {
        float ageOffset = activeAgeOffset / 1000f;
        setup.Owner = this;
        setup.Technique = type == ZalraLix.ParticleTypeEnum.Sparks ? "SparkParticles" : "MainParticles";
        setup.Time = frameTime + ageOffset;
        setup.PreviousTime = previousFrameTime + ageOffset;
        setup.FadeOutRatio = fadeOut;
        setup.RandomRotation = randomTextureRotation;
        setup.MassFactor = timingValue > 0 ? timingValue : 1f;
    }

    public void Begin(Renderer renderer, IShaderSetup setup)
    {
        shader.Begin(renderer, setup);
    }

    public void Draw(Renderer renderer, Action<PassInfo> action, IShaderSetup setup)
    {
        shader.Draw(renderer, action, setup);
    }

    public void End()
    {
        shader.End();
    }

    /// <summary>
    /// The values one particle group draws with.
    /// </summary>
    internal sealed class ParticleGroupSetup : IShaderSetup
    {
        internal TailEffect Owner;
        internal string Technique = "MainParticles";
        internal float Time;
        internal float PreviousTime;
        internal float FadeOutRatio;
        internal bool RandomRotation;
        internal float MassFactor = 1f;

        public void Setup(IEffectShader effect)
        {
            var s = effect as EffectShader;
            if (s == null || Owner == null)
                throw new InvalidOperationException("Inapplicable to a " + effect);
            s.SetTechnique(Technique);
            Owner.time.Set(Time);
            Owner.previousTime.Set(PreviousTime);
            Owner.fadeOutRatio.Set(FadeOutRatio);
            Owner.randomRotation.Set(RandomRotation);
            Owner.massFactor.Set(MassFactor);
        }
    }
}
