/*
 * Exposes a system's particles, its nested child systems, liveness, detonation kind and duration.
 */
using System.Collections.Generic;

namespace ZalraLix
{
    public interface IParticleSystem
    {
        IList<IParticle> Particles { get; set; }
        IList<IParticleSystem> ParticleSystems { get; }
        bool IsAlive { get; }
        Detonation Detonation { get; set; }
        float Duration { get; }
    }
}
