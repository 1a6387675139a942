/// <summary>
/// Wraps a firework effect with a tail. The base accepts only star nodes, parameter sources or
/// sparks; it starts itself once crackle time is reached, or at once without crackle, and forwards
/// every update to its children. CreateTail builds randomized tail particles. ShellTailEffect takes
/// crackle times from the carrier's flight time and, on the update where it first starts, hands a
/// trail to the show and marks itself done.
/// </summary>
internal abstract class TailEffectBase : Effect2
{
    protected Effect2 wrappedEffect;
    protected ZalraLix.Effects.Tail tail;
    /// <summary>
    /// Both are in the same units as context.time; their difference sets the length of the
    /// crackling sound.
    /// </summary>
    protected abstract float CrackleStart();
    protected abstract float CrackleEnd();
    public TailEffectBase(ZalraLix.Effects.Tail tail, Effect2 effect)
    {
        this.tail = tail;
        // The empty branches let these three types through; any other effect type throws.
        if ((object)effect is StarsEffectNode)
        {
        }
        else
        {
            if ((object)effect is ParamSource)
            {
            }
            else
            {
                if ((object)effect is Spark)
                {
                }
                else
                {
                    throw new System.NotImplementedException(ResourceStrings.DecodeString(-412290817));
                }
            }
        }
        wrappedEffect = effect;
    }
    internal static ZalraLix.NewTail CreateTail(int count, int color, float lifetime, float lifetimeDeviation, float minSize, float maxSize, float sizeScale, float spread, float brightness, float timeOffset, float mass, bool blink, float blinkFrequency, float blinkDeviation, float duration, float fadeOut)
    {
        ZalraLix.ParticleVertex[] vertices = new ZalraLix.ParticleVertex[count];
        int index;
        for (index = 0; index < count; index = index + 1)
        {
            ref ZalraLix.ParticleVertex vertex = ref vertices[index];
            // Size is uniform between the bounds, times sizeScale. Lifetime is Gaussian, capped at
            // lifetime+2σ and floored at 0; lifetime 2 with deviation 0.5 never exceeds 3. Mass
            // varies by a Gaussian factor with mean 1 and deviation 0.16.
            vertex = new ZalraLix.ParticleVertex()
            {
                Color = color,
                Size = (SlimDX.Half)(((float)(SlimEngine.MyRandom.GetFloat(minSize, maxSize)) * sizeScale)),
                Brightness = (SlimDX.Half)((float)brightness),
                momentOfDeath = (SlimDX.Half)((float)(System.Math.Max(0f, SlimEngine.MyRandom.GetGaussianFloatClamped(lifetime, lifetimeDeviation, float.MinValue, lifetime + lifetimeDeviation * 2f)))),
                timeOffset = (SlimDX.Half)((float)timeOffset),
                Mass = (SlimDX.Half)((float)(mass * SlimEngine.MyRandom.GetGaussianFloat(1f, 0.16f)))
            };
            // The velocity length is drawn from a Gaussian with mean 0 and deviation spread, so it
            // can come out negative.
            SlimEngine.MyRandom.GetVector3OnRadius(SlimEngine.MyRandom.GetGaussianFloat(0f, spread), 6.2831855f, out vertices[index].Velocity);
        }
        int blinkIndex;
        // Without blink, the blink fields keep their default zero.
        if (blink)
        {
            for (blinkIndex = 0; blinkIndex < count; blinkIndex = blinkIndex + 1)
            {
                vertices[blinkIndex].BlinkFrequency = (SlimDX.Half)((float)(SlimEngine.MyRandom.GetGaussianFloat(blinkFrequency, blinkDeviation)));
                vertices[blinkIndex].BlinkOffset = (SlimDX.Half)((float)(SlimEngine.MyRandom.GetRadian()));
            }
        }
        ZalraLix.NewTail newTail = new ZalraLix.NewTail(duration, fadeOut);
        newTail.Particles = vertices;
        return newTail;
    }
    internal override void ApplyEffect(FireworkShow show, UpdateContext context)
    {
        // Starting happens once: without a sound engine the crackle is silent, but the effect is
        // still marked started.
        if (!HasStarted())
        {
            if (tail.Crackle)
            {
                if (context.time >= CrackleStart())
                {
                    if ((object)show.GetSoundEngine() != null)
                    {
                        show.GetSoundEngine().PlayCrackling(CrackleEnd() - CrackleStart(), context.position);
                    }
                    SetStarted(true);
                }
            }
            else
            {
                SetStarted(true);
            }
        }
        // Children are updated on every call, whether or not this effect has started.
        foreach (Effect2 child in Children)
        {
            child.ApplyEffect(show, context);
        }
    }
}

/// <summary>
/// The tail a flying node (a shell) leaves behind: sparks along its flight from EmitStart to
/// EmitEnd of the time to its first burst (to its landing when no burst hangs under it), handed
/// to the show as a trail that follows the flight when the tail starts.
/// </summary>
internal sealed class ShellTailEffect : TailEffectBase
{
    public ShellTailEffect(ZalraLix.Effects.Tail tail, Effect2 carrier)
        : base(tail, carrier)
    {
    }

    private ParamSource Carrier
    {
        get { return (ParamSource)wrappedEffect; }
    }

    /// <summary>
    /// Tail lengths under 0.001 count as unset and are replaced by the show's factor for this
    /// carrier.
    /// </summary>
    private float FlightTime()
    {
        float length = Carrier.GetTailLength();
        return length < 0.001f ? FireworkShow.GetTailLengthFactor(Carrier) : length;
    }

    /// <summary>
    /// EmitStart 0.2 over a flight of 3 starts the crackle at 0.6; EmitEnd 0.8 ends it at 2.4,
    /// giving a sound 1.8 long.
    /// </summary>
    protected override float CrackleStart()
    {
        return tail.EmitStart * FlightTime();
    }

    protected override float CrackleEnd()
    {
        return tail.EmitEnd * FlightTime();
    }

    internal override void ApplyEffect(FireworkShow show, UpdateContext context)
    {
        // Comparing before and after the base call catches the single update where the tail
        // starts; every later call returns early.
        bool wasStarted = HasStarted();
        base.ApplyEffect(show, context);
        if (wasStarted || !HasStarted())
            return;
        // The trail's time counts from the launch, as the flight it follows does.
        ZalraLix.NewTail sparks = CreateTail(tail.GetParticleCount(FlightTime()), tail.Color.GetRenderingColor(), tail.Life, tail.LifeSigma, tail.MinimumSize, tail.MaximumSize, 1f, tail.Width, tail.Brightness, 0f, ZalraLix.Effects.Tail.ParticleMass, false, 0f, 0f, tail.EmitStart, tail.EmitEnd);
        // The trail uses a child timer starting at the current time and a height tracker for the
        // carrier. Its particles come from CreateTail without blinking, with EmitStart and EmitEnd
        // as duration and fade-out.
        show.AddTrail(show.GetTimer().CreateChild(1.0, context.time), sparks, Carrier, Carrier.CreateHeightTracker(context.GetHeightDetermination()));
        // Marked done once the trail has been handed to the show.
        SetDone(true);
    }
}
