/*
 * Drives an eruption node and its StarSimulator children. Each instance takes the node's Duration
 * and Speed and scales each by its own Gaussian random factor. After construction it staggers
 * every child particle system's particles across that duration. On the first Simulate call it
 * registers those systems with the manager at the current local time and parent pose. Every call
 * forwards the same arguments to all children and sets Finished once local time passes the
 * randomized duration.
 */
using ZalraLix.Effects;
using SlimDX.Direct3D9;
using SlimEngine;

namespace ZalraLix.Effect_Simulation {
    public class EruptionSimulator : NodeSimulator {
        private Eruption node;
        public float RealDuration {
            get { return realDuration; }

        }
        private float realDuration;

        public float RealEnergy { get; private set; }

        private bool spawned;

        public EruptionSimulator(Eruption node, NodeSimulator parentSim) {
            this.node = node;

            // Each factor is drawn separately, so two simulators built from the same node get
            // slightly different durations and energies.
            realDuration = node.Duration * MyRandom.GetGaussianFloat(1, .05f);
            this.RealEnergy = node.Speed * MyRandom.GetGaussianFloat(1, .03f);
        }

        /// <summary>
        /// Simulates the star eruption.
        /// </summary>
        /// <param name="manager">A manager instance, used to create new tails and add 
        /// particle systems</param>
        /// <param name="simArgs">an object containing the parent position, velocity and the local time</param>
        public override void Simulate(Manager manager, SimulationArgs simArgs) {
            if (!Finished && simArgs.LocalTime > realDuration)
                Finished = true;

            // spawned limits registration to the first call, so each particle system is added to
            // the manager once; children are still simulated on every call, even after Finished is
            // set.
            if (!spawned) {
                spawned = true;

                StarSimulator starSim;

                foreach (NodeSimulator child in Children) {
                    if ((starSim = child as StarSimulator) != null) {
                        if (starSim.ParticleSystem != null && starSim.ParticleSystem != null)
                            manager.AddParticleSystem(simArgs.LocalTime, starSim.ParticleSystem,
                                                    simArgs.ParentPosition,
                                                    simArgs.ParentRotationMatrix, simArgs.ParentVelocity);
                    }
                }
            }
            foreach (NodeSimulator child in Children) {
                child.Simulate(manager, simArgs);
            }
        }

        public override void AfterConstruction(Manager man) {
            StarSimulator starSim;

            foreach (NodeSimulator child in Children) {
                if ((starSim = child as StarSimulator) != null) {
                    if (starSim.ParticleSystem != null && starSim.ParticleSystem != null) {
                        float timeOffset = 0;
                        int particleCount = starSim.ParticleSystem.Particles.Length;

                        float spike = (RealDuration / particleCount);

                        // Offsets are spaced evenly over RealDuration, jittered by a tenth of the
                        // spacing, and stored negated. Example: RealDuration 2 with 4 particles
                        // gives spike 0.5, base offsets 0, 0.5, 1.0 and 1.5, stored as 0, -0.5,
                        // -1.0 and -1.5. With zero particles spike is infinite, but the loop does
                        // not run.
                        for (int i = 0; i < particleCount; i++) {
                            timeOffset = ((float)i / (float)particleCount) * RealDuration + MyRandom.GetGaussianFloat(0, spike * .1f);
                            starSim.ParticleSystem.Particles[i].timeOffset = -timeOffset;
                        }
                    }
                }
            }

            base.AfterConstruction(man);
        }
    }
}
