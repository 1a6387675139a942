/*
 * Lets a simulator expose its particle system through a read-only property.
 */
using ZalraLix.Effect_Simulation;

namespace ZalraLix.Effect_Simulation
{
    public interface ISimulatorWithParticles
    {
        NewParticleSystem ParticleSystem { get; }
    }
}
