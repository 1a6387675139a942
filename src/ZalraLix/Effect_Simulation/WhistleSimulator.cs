/*
 * Simulates a whistle effect made of spark particles that follow a set of driver paths while
 * circling them, then launches the node's child effects from where each driver ends. The
 * constructor preallocates all sparks and spreads the drivers with the node's distribution. It
 * gives each driver its own random spin, radius and lifetime, then places that driver's share of
 * sparks at random times along its path. Simulate plays the whistle once and defers to the base
 * class.
 */
using System;
using ZalraLix.Effects;
using SlimDX;
using SlimEngine;
using ZalraLix.Graphics;

namespace ZalraLix.Effect_Simulation
{
    class WhistleSimulator:SimulatorWithParticles
    {
        WhistleTourbillonEtc node;
        public unsafe WhistleSimulator(Manager man, WhistleTourbillonEtc node, NodeSimulator parent, SimulationArgs launchArgs)
            : base(node,parent)
        {
            this.node = node;
            ParticleSystem = new NewParticleSystem(ParticleTypeEnum.Sparks, false);
            ParticleSystem.AddParentVelocity = false;
            ParticleSystem.FadeOutRatio = GlobalSettings.Instance.FadeOutRatio;
            // Sparks per driver, truncated: a DriverLifetime of 2 and a Density of 10.5 give 21,
            // so a node with 5 drivers allocates 105 particles.
            int driverMod =(int)( node.DriverLifetime * node.Density) ;
            ParticleSystem.Particles = new ParticleVertex[node.Count * driverMod];
            int driversColor = BurnColor.Tail.GetRenderingColor();
            // Every spark first gets the shared tail colour, the node brightness and a randomised
            // size, mass and lifetime; position, velocity and start time are filled in per driver
            // below.
            for (int i = 0; i < ParticleSystem.Particles.Length; i++)
            {
                ref ParticleVertex vertex = ref ParticleSystem.Particles[i];
                ParticleVertex v = new ParticleVertex();
                v.Color = driversColor;
                v.Brightness = node.Brightness;
                v.Size = MyRandom.GetGaussianFloat(node.AverageSize, node.SizeSigma);
                v.Mass = node.Mass*MyRandom.GetGaussianFloat(0.85f, 1.15f);
                v.momentOfDeath = node.SparkLifetime*MyRandom.GetGaussianFloat(0.9f,1.1f);
                vertex = v;
            }
            drivers = new ParticleVertex[node.Count];
            // For an upward distribution the spread is forced to 0.3 on the node's own
            // distribution object before the drivers are laid out.
            var vertDist = node.Distribution as Effects.VerticalUpwardsDistribution;
            if (vertDist != null) {
                vertDist.Spread = 0.3f;
            }
            // Fills the starting motion of each driver; the sparks below are positioned along
            // these driver paths.
            node.Distribution.Process(ref drivers, parentExplosionEnergy);
            // Index of the next unused spark, shared across drivers so each driver claims the
            // following block of driverMod particles.
            int p = 0;
            for (int i = 0; i < drivers.Length; i++)
            {
                // Pinning the driver provides the pointer that ParticleMovementDescription takes
                // to evaluate the driver's path.
                fixed (ParticleVertex* pV = &drivers[i])
                {
                    int j = 0;
                    Vector3 homeVelocity = pV->Velocity * MyRandom.GetGaussianFloat(1, 0.3f);
                    Vector3 normalVelocity = homeVelocity;
                    normalVelocity.Normalize();
                    Vector3 perpendicularToNormal;
                    MyMath.GetPerpendicularVector(ref normalVelocity, out perpendicularToNormal);
                    // Orbit offset for this driver, taken from MyMath.GetPerpendicularVector and
                    // scaled by a random factor around 1.5.
                    perpendicularToNormal *= MyRandom.GetGaussianFloat(1.5f, 0.5f);
                    float rotFactorPerBurn = MyRandom.GetGaussianFloat(node.RotSpeed, node.RotSpeed / 3);
                    float startAngle = MyRandom.GetFloat(0, Math.PI * 2d);
                    float rotRadius = MyRandom.GetGaussianFloat(node.RadiusFactor, node.RadiusFactor*0.2f);
                    float myRemainingLifetime = node.DriverLifetime * MyRandom.GetGaussianFloat(1, 0.1f);
                    float startBulgeAngle = 0;
                    float driverStartDistanceNormalized=0;
                    while (j < driverMod && p<ParticleSystem.Particles.Length) {
                        // Spreads consecutive sparks over NrNozzles evenly spaced angles: with 3
                        // nozzles the offsets cycle through 0, 2π/3 and 4π/3.
                        startBulgeAngle = (p % node.NrNozzles)/(float)node.NrNozzles * (float)Math.PI * 2;
                        fixed (ParticleVertex* pP = &ParticleSystem.Particles[p])
                        {
                            // burn the drivers default way, but paths are rotated
                            float myStartTimestamp = MyRandom.GetFloat(0, myRemainingLifetime * MyRandom.GetGaussianFloat(0.8f, 0.1f));
                            // Each spark starts at a random time within roughly the first 80
                            // percent of this driver's lifetime.
                            driverStartDistanceNormalized = myStartTimestamp / node.DriverLifetime;
                            // The angle grows with the start time at the driver's spin rate, so
                            // later sparks sit further round the orbit.
                            float angle = rotFactorPerBurn * myStartTimestamp + startAngle+startBulgeAngle;
                            Matrix rot;
                            Matrix.RotationAxis(ref normalVelocity, angle, out rot);
                            Vector3 rotVelocity;
                            Vector3.TransformCoordinate(ref perpendicularToNormal, ref rot, out rotVelocity);
                            float velocityScaleFactor = MyMath.Clamp(driverStartDistanceNormalized, 0, 0.3f)*1f+driverStartDistanceNormalized;
                            Vector3.Multiply(ref rotVelocity, rotRadius * velocityScaleFactor, out rotVelocity);
                            // The start time is stored negated as the spark's time offset,
                            // matching the path time used for its position.
                            pP->timeOffset = -myStartTimestamp;
                            pP->BlinkFrequency = -1;
                            pP->Mass = node.Mass*MyRandom.GetFloat(0.8,1.2);
                            ParticleMovementDescription.GetPosition(out pP->Position, pV, myStartTimestamp);
                            // set velocity
                            Vector3 randomVel;
                            MyRandom.GetVector3WithinRadius(0,node.RandomVelocity, out randomVel);
                            // Velocity is the orbit offset turned about the z axis by the spark's
                            // angle, plus a random part within RandomVelocity, then scaled by 12.
                            Vector3 velocity = Vector3.TransformCoordinate(perpendicularToNormal, Matrix.RotationZ(angle)) + randomVel;
                            pP->Velocity = velocity*12;
                            j++;
                            p++;
                        } // pp
                    } // driver
                    // Children launch from the driver's position and estimated velocity at the end
                    // of its randomised lifetime, with that time passed as the explosion time
                    // override.
                    float driverMidBurnshellTime = myRemainingLifetime;
                    Vector3 point, direction;
                    ParticleMovementDescription.GetPosition(out point, pV, driverMidBurnshellTime);
                    ParticleMovementDescription.EstimateVelocity(out direction, pV, driverMidBurnshellTime);

                    // The same launchArgs is filled and reused for every child of every driver.
                    foreach (var j1 in node.Children) {
                        launchArgs.ParentPosition = point;
                        launchArgs.ParentVelocity = direction;
                        launchArgs.IsOnGround=false;
                        launchArgs.Launch_ExplosionTimeOverride = driverMidBurnshellTime;
                        launchArgs.Launch_Explosion_SavePosition = true;
                        BurstingSimulator sim = NodeSimulator.Create(man, j1, this, launchArgs) as BurstingSimulator;
                        AddChild(sim);
                    } // children
                } // ppointer for position
            } // all drivers
        }
        bool sondPlayed;
        ParticleVertex[] drivers;
        public override void Simulate(Manager manager, SimulationArgs simArgs) {
            // The flag makes the sound play only on the first Simulate call, at the parent
            // position passed in then.
            if (!sondPlayed) {
                sondPlayed = true;
                if (node.WhistleSound) {
                    // The last argument grows with the driver count and is clamped: 6 drivers give
                    // 0.4, 3 or fewer give 0.22, and 14 or more give 0.9.
                    manager.SoundEngine.PlayWhistle(node.DriverLifetime, simArgs.ParentPosition, 0.3f, MyMath.Clamp(node.Count/15f, 0.22f, 0.9f));
                }
            }
            base.Simulate(manager, simArgs);
        }
        public override void AfterConstruction(Manager man) {
            base.AfterConstruction(man);
            // Set after the base call so the simulator counts as finished as soon as it is built.
            Finished = true;
        }
    }
}
