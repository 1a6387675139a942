/*
 * Integrates a rotation angle with an RK4 position integrator, using only the X component as the
 * angle and the X velocity as its angular speed.
 */
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effect_Simulation;

namespace ZalraLix {
    class SunPhysicsSimulator : SlimEngine.RK4PositionIntegrator {
        public float Radius { get; private set; }

        private float burnEnergy;

        public float BUrnDuration {get;set;}

        public float Angle {
            // C# % keeps the sign of the left operand, so a negative X gives a negative Angle.
            get { return base.CurrentPosition.X % SlimEngine.MyMath.PI2; }
        }

        public SunPhysicsSimulator(float radius, float initialOrientation, float burnDuration, float burnEnergy)
            : base(new SlimDX.Vector3(initialOrientation, 0, 0),
                new SlimDX.Vector3(0, 0, 0)) {
            Radius = radius;
            this.BUrnDuration = burnDuration;
            this.burnEnergy = burnEnergy;
        }

        public override SlimEngine.Vector3Double GetAcceleration(ref SlimEngine.RK4PositionIntegrator.State state, double time) {
            double tanAccel = 0;

            // During the burn a constant burnEnergy is added, and a drag of 0.1 times the speed
            // always opposes motion. Speed therefore settles toward 10 times burnEnergy; for
            // example, burnEnergy 2 approaches 20.
            if (ElapsedSimulationTime < BUrnDuration) {
                tanAccel += burnEnergy;
            }

            tanAccel -= state.Velocity.X * .1;
            return new SlimEngine.Vector3Double(tanAccel,0,0);
        }
    }
}
