/*
 * Turns each star of a parent star simulator into a crossette. It builds an inner star simulator
 * with four stars per parent star, then splits those stars into four-star sub-systems, one per
 * parent star, on the parent's particle system. The constructor accepts only a StarSimulator
 * parent. It sets the crossette node's Count before it creates the inner simulator, so the sizes
 * match. Simulate runs the inner simulator once and marks this simulator finished on its first
 * call.
 */
using System;
using System.Collections.Generic;
using SlimEngine;
using ZalraLix.Effect_Simulation;
using SlimDX;
using ZalraLix.Effects;

namespace ZalraLix.Effect_Simulation
{
   public class CrossetteSimulator : SubstarSimulator
   {
      int nrSubStars = 4;
      Crossette cros;

      int numParentParticles;

      /// <summary>
      /// The main particle system for the crossette (all stars of a crossette)
      /// </summary>
      NewParticleSystem parentParticles;

      StarSimulator crossetteStarSim;

      public float Speed
      {
         get;
         private set;
      }

      bool fired = false;

      public CrossetteSimulator(Effects.Crossette cros, NodeSimulator parentSim)
      {
         if (!(parentSim is StarSimulator))
         {
            throw new NotImplementedException("Cannot attach a CrossetteSim to a " +
               (parentSim.GetType().Name));
         }

         StarSimulator simparent = parentSim as StarSimulator;

         this.parentParticles = simparent.ParticleSystem;

         this.numParentParticles = simparent.ParticleSystem.Particles.Length;

         // Kill the parent particle system - after the crossette has fired.
         simparent.ParticleSystem.FadeOutRatio = 0;

         this.cros = cros;

         this.Speed = cros.Distribution.Speed;

         // Writes the count into the node itself, so 3 parent stars give 12 crossette stars.
         cros.Count = this.nrSubStars * this.parentParticles.Particles.Length;

         crossetteStarSim = new StarSimulator(cros, parentSim);
      }


      public override void Simulate(Manager manager, SimulationArgs simArgs)
      {
         this.Finished = true;

         if (!fired)
         {
            fired = true;

            crossetteStarSim.Simulate(manager, simArgs);
         }

         base.Simulate(manager, simArgs);
      }

      public override void AfterConstruction(Manager man)
      {
         crossetteStarSim.AfterConstruction(man);

         // Sub-systems are added only when the inner simulator produced a particle system.
         if (crossetteStarSim.ParticleSystem != null)
         {

            List<NewParticleSystem> subgenerators = new List<NewParticleSystem>();
            // Group i takes inner stars i*4 to i*4+3, so with 3 parent stars the second one gets
            // indices 4 to 7.
            for (int i = 0; i < this.parentParticles.Particles.Length; i++)
            {
               var vertices = new ParticleVertex[nrSubStars];
               Array.Copy(crossetteStarSim.ParticleSystem.Particles, i * nrSubStars, vertices, 0, nrSubStars);

               subgenerators.Add(new NewParticleSystem(vertices, ParticleTypeEnum.Normal, this.cros.ColorChanging));
            }

            this.parentParticles.SubstarSystems.Add(subgenerators);

         }
         base.AfterConstruction(man);
      }
   }
}
