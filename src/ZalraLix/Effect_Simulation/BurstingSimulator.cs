/*
 * Schedules a charge's explosion and prepares its children's particle systems at the point the
 * carrier will reach at that moment. On the first tick at or past that time, it activates those
 * systems and adds the explosion. Timing and energy are jittered for each instance, unless the
 * launch overrides the time. AfterConstruction must run after the children are added and before
 * Simulate, because that is where the particle systems are prepared.
 */
using System.Collections.Generic;
using ZalraLix.Effects;
using SlimDX;
using SlimEngine;
using ZalraLix.Graphics;

namespace ZalraLix.Effect_Simulation
{
	/// <summary>
	/// Simluates/renders a bursting charge, which explodes and activates its particle systems
	/// </summary>
	public class BurstingSimulator: NodeSimulator
	{
		BurstingCharge charge;

		#region Properties
		bool exploded;
		public bool Exploded
		{
			get {
				return exploded;
			}
		}
		#endregion

		#region ExplosionTime
		float realExplosionTime;
		public float RealExplosionTime
		{
			get
			{
				return realExplosionTime;
			}
		}
		float realExplosionEnergy;
		public float RealExplosionEnergy
		{
			get
			{
				return realExplosionEnergy;
			}
		}

        public FlyingObjectSimulator Parent { get; private set; }
        #endregion

        SimulationArgs launchArgs;

		public BurstingSimulator(BurstingCharge charge, FlyingObjectSimulator parent, SimulationArgs launchArgs)
		{
            this.launchArgs = launchArgs;
			this.charge = charge;
            this.Parent = parent;


            // A positive override replaces the jittered delay. Zero or a negative value falls back
            // to Delay scaled by a Gaussian factor around 1.
            if (launchArgs.Launch_ExplosionTimeOverride > 0)
            {
                realExplosionTime = launchArgs.Launch_ExplosionTimeOverride;
            }
            else
            {
                realExplosionTime = charge.Delay * MyRandom.GetGaussianFloat(1f, 0.05f);
            }


			realExplosionEnergy = charge.Energy * MyRandom.GetGaussianFloat(1f, 0.05f);

			// Without a carrier, the launch arguments give the burst point and orientation, and
			// parentVelocity stays the zero vector. With a carrier, its trajectory is sampled at
			// the explosion time.
			if (parent == null)
			{
                this.parentExplosionMatrix = launchArgs.ParentRotationMatrix;
				this.parentExplosionPoint = launchArgs.ParentPosition;
			}
            else
            {
                parentExplosionMatrix = parent.GetRotationMatrix(this.RealExplosionTime);
                parentExplosionPoint = parent.GetPositionAt(this.RealExplosionTime, out parentVelocity);
            }
		}

        List<PreparedParticleSystemhandle> preparedSys = new List<PreparedParticleSystemhandle>();
        Vector3 parentVelocity;
        Vector3 parentExplosionPoint;
        Matrix parentExplosionMatrix;

        public override void AfterConstruction(Manager man)
        {
            base.AfterConstruction(man);
            int sumParticles = 0;
            foreach (NodeSimulator s in this.Children)
            {
                // Only children that expose a non-null particle system are prepared here.
                ISimulatorWithParticles _sim = s as ISimulatorWithParticles;
                if (_sim != null && _sim.ParticleSystem != null)
                {
                    preparedSys.Add(man.PrepareParticleSystem(_sim.ParticleSystem, parentExplosionPoint, parentExplosionMatrix, parentVelocity));
                     
                    sumParticles += _sim.ParticleSystem.Particles.Length;
                }
            }
        }

		public override void Simulate(Manager manager, SimulationArgs args)
		{
            
			if (args.LocalTime >= realExplosionTime)
			{
				if (!exploded)
				{
					// A tick rarely lands exactly on the explosion time, so the overshoot is
					// passed on as catch-up. For example, an explosion at 2.0 and a tick at 2.03
					// give 0.03.
					float timeSinceExplosion = args.LocalTime - realExplosionTime;
					exploded = true;
					Finished = true;

					//Activate all the psys now
                    foreach (var _sys in preparedSys)
                    {
                        manager.ActivateParticleSystem(_sys, timeSinceExplosion);
                    }
                    // Clearing the list means Dispose only releases systems that were never
                    // activated.
                    preparedSys.Clear();

					//Add the explosion
					int rand = 0;
					{
						Vector3 origin;
                        if (launchArgs.Launch_Explosion_SavePosition)
                        {
                            origin = launchArgs.ParentPosition;
                        }
                        else
                        {
                            origin = args.ParentPosition;
                        }
						// Ground contact is only considered when the explosion follows the current
						// position rather than the saved launch position.
						manager.AddExplosion(timeSinceExplosion, origin, args.ParentRotationMatrix, realExplosionEnergy, MyRandom.GetFloat(0.04f, 0.06f), args.IsOnGround & !launchArgs.Launch_Explosion_SavePosition, rand);
					}
				}

				// From the explosion on, children run every tick on time measured from the
				// explosion.
				args.LocalTime -= realExplosionTime;
				foreach (NodeSimulator sim in this.Children)
					sim.Simulate(manager, args);
			}

		}


        public override void Dispose()
        {
            foreach (var _sys in preparedSys)
            {
                _sys.Dispose();
            }
            preparedSys.Clear();
            base.Dispose();
        }
    }
}
