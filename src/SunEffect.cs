using SlimDX;
using SlimEngine;
using ZalraLix;
using ZalraLix.Effects;
using Half = SlimDX.Half;

/// <summary>
/// A playing sun: the wheel turns as SunPhysicsSimulator computes, and while the drivers on its
/// rim burn they throw sparks (Tail's sparks, Density a second) with the rim's velocity. The wheel
/// stands HeightAboveGround metres over the mortar, in the mortar's XY plane. All sparks are
/// handed to the show on the first frame, each leaving (timeOffset) when the wheel threw it.
/// </summary>
internal sealed class SunEffect : Effect2
{
    /// <summary>
    /// Step of the wheel's simulation, in seconds.
    /// </summary>
    private const float Step = 1f / 60f;

    private readonly Sun sun;
    private ParticleData particles;

    public SunEffect(Sun sun)
    {
        this.sun = sun;
    }

    public override void Prepare(FireworkShow show)
    {
        var sparks = new Tail();
        var wheel = new SunPhysicsSimulator(sun.Radius, MyRandom.GetRadian(), sun.BurnDuration, sun.BurnEnergy);
        int perStep = sparks.GetParticleCount(Step);
        int steps = (int)System.Math.Ceiling(sun.BurnDuration / Step);
        NewTail thrown = TailEffectBase.CreateTail(steps * perStep, sun.Color.GetRenderingColor(), sparks.Life, sparks.LifeSigma, sparks.MinimumSize, sparks.MaximumSize, 1f, sparks.Width, sparks.Brightness, 0f, Tail.ParticleMass, false, 0f, 0f, 0f, 1f);
        for (int i = 0; i < steps; i++)
        {
            float angle = wheel.Angle;
            float rimSpeed = wheel.CurrentVelocity.X * sun.Radius;
            var position = new Vector3(sun.Radius * (float)System.Math.Cos(angle), sun.HeightAboveGround + sun.Radius * (float)System.Math.Sin(angle), 0);
            var velocity = new Vector3(-rimSpeed * (float)System.Math.Sin(angle), rimSpeed * (float)System.Math.Cos(angle), 0);
            for (int j = i * perStep; j < (i + 1) * perStep; j++)
            {
                thrown.Particles[j].Position = position;
                thrown.Particles[j].Velocity += velocity;
                // Stored negated, so later sparks leave later.
                thrown.Particles[j].timeOffset = (Half)(-(float)wheel.ElapsedSimulationTime);
            }
            wheel.Update(Step);
        }
        particles = new ParticleData(thrown.Particles, ParticleTypeEnum.Sparks, false, new TimedValue(Tail.ParticleMass));
        particles.IsEnabled = true;
        particles.SetLifetime(GlobalSettings.GetInstance().GetSoftnessFactor());
        base.Prepare(show);
    }

    internal override void Update(FireworkShow show, UpdateContext context)
    {
        if (!IsVisible())
        {
            show.AddParticleData(context.time, particles, context.position, context.worldTransform, Vector3.Zero);
            SetVisible(true);
        }
        base.Update(show, context);
    }
}
