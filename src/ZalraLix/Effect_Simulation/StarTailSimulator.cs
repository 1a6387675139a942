/*
 * Builds all tails for a star's particles once, at construction. For each particle of the parent
 * StarSimulator's system, it adds a tail with a slightly widened emission window and tail
 * particles timed by that particle's offset. It then marks itself finished.
 */
using ZalraLix.Effects;
using SlimDX;
using SlimEngine;

namespace ZalraLix.Effect_Simulation {
    public class StarTailSimulator : TailSimulator {
        private StarSimulator parentNode;
        private Tail tail;

        public StarTailSimulator(Tail tail, NodeSimulator ParentNode)
            : base(tail, ParentNode) {
            this.tail = tail;
            // The parent must be a StarSimulator; otherwise the cast throws.
            this.parentNode = (StarSimulator)this.parent;

            int color = tail.Color.GetRenderingColor();

            foreach (ParticleVertex vertex in parentNode.ParticleSystem.Particles) {
                NewTail newTail = new NewTail(tail.EmitStart * MyRandom.GetFloat(0.9f, 1f),
                    tail.EmitEnd * MyRandom.GetFloat(1f, 1.1f));

                // timeOffset is read as it stands now, so offsets assigned to the particles later
                // do not reach these tails.
                newTail.Particles = CreateTailParticles(tail.GetParticleCount(vertex.Life),
                    color, tail.Life, tail.LifeSigma, tail.MinimumSize, tail.MaximumSize,
                    tail.Width, tail.Brightness, vertex.timeOffset, tail.ParticleMass);
                parentNode.ParticleSystem.Tails.Add(newTail);
            }
            this.Finished = true;
        }

        public override void AfterConstruction(Manager man) {
            base.AfterConstruction(man);
        }
    }
}
