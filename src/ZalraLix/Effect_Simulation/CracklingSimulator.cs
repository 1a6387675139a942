/*
 * Adds a crackling effect to a star shell: for every star of the parent star simulator it builds a
 * small spark particle system, and it plays one crackling sound when the effect's start time is
 * reached. AfterConstruction must run before Simulate, because it fills the spark sub-systems and
 * computes the sound window that Simulate reads. Before AfterConstruction runs, startTime is zero.
 * The spark systems reach the renderer through the parent particle system's SubstarSystems list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimEngine;
using ZalraLix.Effect_Simulation;
using ZalraLix.Effects;
using SlimDX;

namespace ZalraLix.Effect_Simulation
{
    public class CracklingSimulator : SubstarSimulator
    {
        float startTime, endTime;
        Crackling parentNode;
        private StarSimulator starSimulator;
        private NewParticleSystem system;

        public CracklingSimulator(Effects.Crackling node, NodeSimulator parent)
        {
            // Assumes the parent is a StarSimulator; its particle system receives the spark
            // sub-systems.
            this.starSimulator = parent as StarSimulator;
            this.parentNode = node;
            this.system = this.starSimulator.ParticleSystem;
        }

        public override void Simulate(Manager manager, SimulationArgs simArgs)
        {
            // Fires once, because Finished blocks a replay. With shifted spawn times 1.2, 1.5 and
            // 2.0, the sound starts at local time 1.2 and lasts 0.8.
            if (Finished != true && simArgs.LocalTime >= startTime)
            {
                manager.SoundEngine.PlayCrackling(endTime - startTime, simArgs.ParentPosition);
                Finished = true;
            }
            base.Simulate(manager, simArgs);
        }

        public override void AfterConstruction(Manager man)
        {
            int numberOfParticles = this.starSimulator.ParticleSystem.Particles.Length;

            int numberSubstars = this.parentNode.StarCount;

            // Setup some lengthy calculations
            SphericalDistribution pd = new SphericalDistribution();
            pd.Speed = this.parentNode.Speed;
            pd.Sigma = this.parentNode.SpeedSigma;

            // Starts at the largest float so the first Math.Min below takes a real spawn time.
            this.startTime = float.MaxValue;



            List<NewParticleSystem> subgenerators = new List<NewParticleSystem>();
            foreach (var v in this.starSimulator.ParticleSystem.Particles)
            {
                ParticleVertex[] vertices = new ParticleVertex[numberSubstars];
                for (int j = 0; j < vertices.Length; j++)
                {
                    // Each spark lights at a random moment within the illumination range and dies
                    // MinLifetime to MaxLifetime after that, so its death always follows its
                    // illumination.
                    vertices[j].momentOfIllumination =
                       MyRandom.GetFloat(0, this.parentNode.IlluminationTimeRange);

                    vertices[j].momentOfDeath =
                       MyRandom.GetFloat(this.parentNode.MinLifetime, this.parentNode.MaxLifetime) + vertices[j].momentOfIllumination;

                    vertices[j].Size = MyRandom.GetFloat(
                       this.parentNode.MinStarSize, this.parentNode.MaxStarSize);
                    vertices[j].Color = this.parentNode.Color.GetRenderingColor();
                    vertices[j].Brightness = this.parentNode.Brightness;
                }

                // Gives the sparks their velocities from the spherical distribution set up above.
                pd.Process(ref vertices, 1);

                subgenerators.Add(new NewParticleSystem(vertices, ParticleTypeEnum.Sparks, false));

            }

            system.SubstarSystems.Add(subgenerators);


            system.FadeOutRatio = 0;


            // Finds the earliest and latest crackling spawn times, each shifted back by the star's
            // time offset.
            for (int i = 0; i < this.system.Particles.Length; i++)
            {
                this.startTime = Math.Min(startTime,
                  system.Particles[i].CracklingSpawnTimeLocal -
                  system.Particles[i].timeOffset);

                endTime = Math.Max(endTime,
                  system.Particles[i].CracklingSpawnTimeLocal -
                  system.Particles[i].timeOffset);
            }

            base.AfterConstruction(man);
        }


    }
}
