/*
 * Flies a shell as a point mass under gravity plus quadratic air drag, using the RK4 stepping of
 * the FlightSimulator base, which asks GetAcceleration for the acceleration of each state. Update
 * stops the shell on the ground plane by clamping Y to 0 and zeroing its velocity, and
 * WillNeverLeaveTheGroundAgain reports that resting state once 0.1 s have passed. The static
 * helpers build a throwaway simulator from a start velocity and run the base prediction or a path
 * loop on it, so no live simulator is advanced.
 */
using System;

using System.Collections.Generic;
using System.Linq;



using SlimDX;



using SlimEngine;


namespace SlimEngine
{
    public class ShellFlightSimulator : ZalraLix.Effect_Simulation.FlightSimulator
    {
        private double dragCoefficient = 0.63f;
        double airMassDensity = 1.2;
        // Shell dependant properties
        private double referenceArea;
        private double mass;


        /// <summary>
        /// The throwaway simulator starts at the origin, so the peak is measured from the launch
        /// point; time receives the moment it was reached.
        /// </summary>
        public static float PredictMaximumHeightAboveGround(Vector3 startVelocity, float mass, float referenceArea, out float time)
        {

            ShellFlightSimulator tmp = new ShellFlightSimulator(Vector3.Zero, startVelocity, mass, referenceArea);
            return ZalraLix.Effect_Simulation.FlightSimulator.PredictMaximumHeightAboveGround(tmp,out time);
        }

        internal static float PredictHeightAt(Vector3 startVelocity, float Mass, float ReferenceArea, float time)
        {
            ShellFlightSimulator tmp = new ShellFlightSimulator(Vector3.Zero, startVelocity, Mass, ReferenceArea);
            return ZalraLix.Effect_Simulation.FlightSimulator.PredictHeightAt(tmp, time);
        }

        public static IList<RK4PositionIntegrator.State> PrecalculateFlightPath(Vector3 startPosition, Vector3 startVelocity,
            float mass, float referenceArea, float startTime, float endTime, int nrSteps)
        {
            if (nrSteps == 0) return new List<RK4PositionIntegrator.State>();

            float dur = endTime-startTime;
            float stepDur = dur / nrSteps;

            List<RK4PositionIntegrator.State> tmp = new List<RK4PositionIntegrator.State>(nrSteps);
            ShellFlightSimulator simulator = new ShellFlightSimulator(startPosition, startVelocity, mass, referenceArea);

            int frame = 0;
            // Frames count from time 0, but a state is kept only once frame*stepDur reaches
            // startTime, and each state is taken before its step. Example: start 1, end 3 and
            // nrSteps 4 give stepDur 0.5; frames 0 and 1 are skipped, and the states at 1.0, 1.5,
            // 2.0 and 2.5 are returned.
            while (tmp.Count < nrSteps)
            {
                
                float time = (frame)*stepDur;
                if (time >= startTime)
                {
                    tmp.Add(simulator.CurrentState);
                }
                simulator.Update(stepDur);
                frame++;
            }
            return tmp;
        }

        public override bool WillNeverLeaveTheGroundAgain
        {
            get
            {
                return this.ElapsedSimulationTime > 0.1f && CurrentPosition.Y == 0;
            }
        }

        public ShellFlightSimulator(Vector3 startPosition, Vector3 startVelocity,
            double mass, double referenceArea) : base(startPosition, startVelocity)
        {
            // A non-positive mass becomes 1, which keeps the division in GetAcceleration finite.
            if (mass <= 0) mass = 1;
            this.mass = mass;
            this.referenceArea = referenceArea;
        }

        public override void Update(double step)
        {
            base.Update(step);
            if (CurrentPosition.Y < 0)
            {
                CurrentState.Position = new Vector3Double(CurrentPosition.X, 0, CurrentPosition.Z);
                CurrentState.Velocity = Vector3Double.Zero;
            }
            
        }


        public override Vector3Double GetAcceleration(ref RK4PositionIntegrator.State state, double timeStep)
        {
                Vector3Double dirVector = state.Velocity;
                if (dirVector != Vector3Double.Zero) dirVector.Normalize();
                // Drag opposes the unit velocity with magnitude |v|² times density, area,
                // coefficient and 0.6. For example, |v| 10 and area 0.01 give
                // 100*1.2*0.01*0.63*0.6 ≈ 0.454, which is divided by mass below.
                Vector3Double dragAccel = (dirVector * (-state.Velocity.LengthSquared()) * airMassDensity * referenceArea * dragCoefficient) * (0.6);

                return G + dragAccel * (1 / mass);
        }
    }
}
