/*
 * Animates an eruption over a randomized lifetime. The constructor jitters the eruption's
 * duration, speed and startup time with Gaussian noise around a factor of 1. Prepare spreads the
 * particles of each child that has placement info evenly across that duration, and it slows the
 * particles born during startup. Update marks the effect interrupted once time passes the
 * duration, hands those children's particles to the show on the first call only, then updates
 * every child.
 */
using SlimDX;
using System;
using System.Runtime.CompilerServices;
using ZalraLix;
using ZalraLix.Effects;
using SlimEngine;
using System.Diagnostics.CodeAnalysis;

internal sealed class EruptionEffect : Effect2, ICastRay
{
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parentSim")]
    public EruptionEffect(Eruption mEff, Effect2 parentSim)
    {
        this.eruption = mEff;
        // The standard deviation is 0.05 around 1, so a 10 s duration lands between about 9 and 11
        // s in roughly 95 of 100 cases.
        this.duration = mEff.Duration * MyRandom.GetGaussianFloat(1f, 0.05f);
        this.SetSpeed(mEff.Speed * MyRandom.GetGaussianFloat(1f, 0.03f));
        this.SetStartupTime(mEff.StartupTime * MyRandom.GetGaussianFloat(1f, 0.03f));
    }

    public float GetDuration()
    {
        return this.duration;
    }

    public float GetSpeed()
    {
        return this.speed;
    }

    private void SetSpeed(float speed)
    {
        this.speed = speed;
    }

    public float GetStartupTime()
    {
        return this.startupTime;
    }

    private void SetStartupTime(float p)
    {
        this.startupTime = p;
    }

    internal override void Update(FireworkShow prog, UpdateContext invariables)
    {
        if (!base.IsInterrupted() && invariables.time > this.duration)
        {
            base.SetInterrupted(true);
        }
        if (!this.placementInitialized)
        {
            // Particle data goes to the show only once, using the time, position, transform and
            // velocity of that first update.
            this.placementInitialized = true;
            foreach (Effect2 child in base.Children)
            {
                StarsEffectNode stars = child as StarsEffectNode;
                if (stars != null && stars.GetPlacementInfo() != null)
                {
                    prog.AddParticleData(invariables.time, stars.GetParticles(), invariables.position, invariables.worldTransform, invariables.velocity);
                }
            }
        }
        foreach (Effect2 child2 in base.Children)
        {
            child2.Update(prog, invariables);
        }
    }

    public override void Prepare(FireworkShow prog)
    {
        foreach (Effect2 child in base.Children)
        {
            StarsEffectNode stars = child as StarsEffectNode;
            if (stars != null && stars.GetPlacementInfo() != null)
            {
                float num = 0f;
                int num2 = stars.GetPlacementInfo().Particles.Length;
                // This is the even spacing between particles: 100 particles over a duration of 5
                // give 0.05, with a jitter standard deviation of 0.005.
                float num3 = this.GetDuration() / (float)num2;
                for (int i = 0; i < num2; i++)
                {
                    num = (float)i / (float)num2 * this.GetDuration() + MyRandom.GetGaussianFloat(0f, num3 * 0.1f);
                    // The emission time is stored negated as a Half time offset.
                    stars.GetPlacementInfo().Particles[i].timeOffset = (Half)(-num);
                    if (num < this.GetStartupTime() && this.GetStartupTime() > 0f)
                    {
                        // The factor is num/startup + 0.3. With startup 2, a particle at 0.5 gets
                        // 0.55, so its velocity becomes 55% of the original. From num ≥
                        // 0.7×startup the factor reaches 1 and the velocity is left as it is.
                        float num4 = num / this.GetStartupTime() + 0.3f;
                        if (num4 < 1f)
                        {
                            ref ParticleVertex ptr = ref stars.GetPlacementInfo().Particles[i];
                            ptr.Velocity = ptr.Velocity * num4;
                        }
                    }
                }
            }
        }
        base.Prepare(prog);
    }

    [SpecialName]
    public float MaxLifetime()
    {
        // The maximum lifetime is twice the eruption's burst charge.
        return this.eruption.GetBurstCharge() * 2f;
    }

    private Eruption eruption;

    private float duration;

    private bool placementInitialized;

    private float speed;

    private float startupTime;
}
