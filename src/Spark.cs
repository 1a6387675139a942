using System;
using ZalraLix;
using ZalraLix.Effects;

/// <summary>
/// The playing node of crackling stars: StarCount short-lived sparks thrown evenly in all
/// directions with the crackling's energy, lighting up within IlluminationTimeRange.
/// </summary>
internal sealed class Spark : EffectBase
{
    public Spark(Crackling crackling, Effect2 parent)
        : base(crackling, parent)
    {
        InitParticles(new ParticleData(ParticleTypeEnum.Sparks, false, new TimedValue(Crackling.Mass)));
        // The lifetime comes from the global softness factor, not from this crackling's settings.
        GetParticles().SetLifetime(GlobalSettings.GetInstance().GetSoftnessFactor());

        int color = crackling.Color.GetRenderingColor();
        // One vertex per star; a StarCount of zero gives an empty array.
        var vertices = new ParticleVertex[crackling.StarCount];
        for (int i = 0; i < vertices.Length; i++)
        {
            // Each star draws its own size, its illumination moment in [0, IlluminationTimeRange]
            // and its death moment in [MinLifetime, MaxLifetime]. All of these are stored as Half,
            // so they lose precision.
            vertices[i] = new ParticleVertex()
            {
                Color = color,
                Color2 = color,
                Brightness = (SlimDX.Half)Crackling.Brightness,
                Size = (SlimDX.Half)SlimEngine.MyRandom.GetFloat(crackling.MinStarSize, crackling.MaxStarSize),
                Mass = (SlimDX.Half)Crackling.Mass,
                momentOfIllumination = (SlimDX.Half)SlimEngine.MyRandom.GetFloat(0f, crackling.IlluminationTimeRange),
                momentOfDeath = (SlimDX.Half)SlimEngine.MyRandom.GetFloat(crackling.MinLifetime, crackling.MaxLifetime),
                BlinkFrequency = (SlimDX.Half)(-1f),
            };
        }

        var sphere = new SphericalDistribution();
        sphere.Sigma = 0.1f;
        // The spherical distribution runs before the particles get the array.
        sphere.Process(ref vertices, FrontCut);
        GetParticles().Vertices = vertices;
    }

    public override void CreateEffects(FireworkShow show)
    {
        base.CreateEffects(show);
        // The node becomes visible only after the base has created its effects.
        SetVisible(true);
    }
}
