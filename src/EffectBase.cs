using System;
using ZalraLix;
using ZalraLix.Effects;

/// <summary>
/// A playing node that shows particles of its own (stars, sparks, tourbillons). The particles
/// get their speed from the energy of the node they come from: the energy of the burst that
/// throws them, or the speed of the eruption that casts them. Nodes whose energy follows a
/// mapping (IEnergyDependent) take it through EnergyCalculator.
/// </summary>
internal abstract class EffectBase : Effect2, IParticleSource
{
    private readonly BaseEffectNode node;
    private readonly float energy;
    private ParticleData particles;
    private NewTail placementInfo;

    protected EffectBase(BaseEffectNode node, Effect2 parent)
    {
        this.node = node;
        if (node != null)
            UIText = node.UIText;

        float parentEnergy = 0;
        var burst = parent as BurstEffectNode;
        var caster = parent as ICastRay;
        if (burst != null)
            parentEnergy = burst.GetEnergy();
        else if (caster != null)
            parentEnergy = caster.GetSpeed();

        var dependent = node as IEnergyDependent;
        energy = dependent != null ? EnergyCalculator.GetEnergyValue(dependent, parentEnergy) : parentEnergy;

        // Particles cast by a moving source are placed along its path over time.
        castByRay = caster != null;
    }

    private readonly bool castByRay;

    /// <summary>
    /// The effect node this plays.
    /// </summary>
    protected BaseEffectNode Node
    {
        get { return node; }
    }

    /// <summary>
    /// The energy the particles are thrown with (the speed scale of the distribution).
    /// </summary>
    protected float FrontCut
    {
        get { return energy; }
    }

    /// <summary>
    /// Sets the particle data of this node. Particles of a node cast by an eruption also get the
    /// placement info through which the eruption places them over its duration.
    /// </summary>
    protected void InitParticles(ParticleData data)
    {
        particles = data;
        placementInfo = null;
    }

    public ParticleData GetParticles()
    {
        return particles;
    }

    /// <summary>
    /// For particles cast by an eruption: the particles as one tail over the eruption (timeOffset
    /// of each tells when it leaves), sharing the vertices of the particle data; otherwise null.
    /// </summary>
    internal NewTail GetPlacementInfo()
    {
        if (!castByRay || particles == null || particles.Vertices == null)
            return null;
        if (placementInfo == null || placementInfo.Particles != particles.Vertices)
        {
            placementInfo = new NewTail(0f, 1f);
            placementInfo.Particles = particles.Vertices;
        }
        return placementInfo;
    }

    /// <summary>
    /// Takes the particles of this node out of the show: they stop being alive, and with all set
    /// the vertices are dropped too.
    /// </summary>
    protected void RemoveOldParticles(bool all)
    {
        if (particles == null)
            return;
        particles.SetAlive(false);
        if (all)
            particles.Vertices = new ParticleVertex[0];
    }
}

/// <summary>
/// A playing node whose particles the show can take over.
/// </summary>
internal interface IParticleSource
{
    ParticleData GetParticles();
}

/// <summary>
/// A playing node that knows the diameter its burst reaches.
/// </summary>
internal interface IDiameterSource
{
    float AverageDiameter();
}

/// <summary>
/// A playing node that shows stars.
/// </summary>
internal interface IStarEffect
{
}

/// <summary>
/// A playing node that casts particles over time, like a fountain: for Duration seconds, with
/// Speed, slower during the StartupTime.
/// </summary>
internal interface ICastRay
{
    float GetDuration();

    float GetSpeed();

    float GetStartupTime();

    /// <summary>
    /// The longest time a cast particle can live.
    /// </summary>
    float MaxLifetime();
}
