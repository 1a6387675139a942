/*
 * Abstract base for projectile simulators built on RK4PositionIntegrator. Subclasses supply the
 * acceleration and the ground rule, and this class adds gravity G, a path sampler, and predictions
 * that repeatedly Update a simulator with a fixed 0.16 s step. Each prediction advances the
 * simulator it is given, so callers pass a fresh one.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using SlimDX;

namespace ZalraLix.Effect_Simulation
{
    public abstract class FlightSimulator :SlimEngine.RK4PositionIntegrator, ITransformation
    {
        public abstract bool WillNeverLeaveTheGroundAgain { get; }

        protected SlimEngine.Vector3Double G = new SlimEngine.Vector3Double(0,-9.81, 0);

        public Vector3 Position
        {
            get { return CurrentPosition; }
        }

        public new Matrix RotationMatrix
        {
            get { Matrix mat; base.GetRotationMatrix(new Vector3(0, 1, 0), out mat); return mat; }
        }

        public FlightSimulator(Vector3 startPosition, Vector3 startVelocity) : base(startPosition, startVelocity)
        {
            
       
        }

        /// <summary>
        /// Samples the same way as the static ShellFlightSimulator version, but on this instance,
        /// so it advances this simulator's own state.
        /// </summary>
        public IList<SlimEngine.RK4PositionIntegrator.State> PrecalculateFlightPath(float startTime, float endTime, int nrSteps)
        {
            if (nrSteps == 0) return new List<SlimEngine.RK4PositionIntegrator.State>();

            float dur = endTime - startTime;
            float stepDur = dur / nrSteps;

            List<SlimEngine.RK4PositionIntegrator.State> tmp = new List<SlimEngine.RK4PositionIntegrator.State>(nrSteps);

            int frame = 0;
            while (tmp.Count < nrSteps)
            {
                float time = (frame) * stepDur;
                if (time >= startTime)
                {
                    tmp.Add(CurrentState);
                }
                Update(stepDur);
                frame++;
            }
            return tmp;
        }

        protected static float PredictMaximumHeightAboveGround(FlightSimulator simulator, out float time)
        {
            float MaxHeight = 0;

            float step = 0.16f;

            float stepSum = 0;
            time = 0;
            // Runs at most 1250 steps (200 s) and stops at the first step lower than the best
            // height so far. Example: heights 5, 8, 9, 7 return 9 with time 0.48. MaxHeight starts
            // at 0, so a first step below 0 returns 0 with time 0.
            for (int i = 0; i < 200.0f / step; i++)
            {
                simulator.Update(step);
                stepSum += step;
                var tmpH = simulator.CurrentPosition.Y;

                if (tmpH < MaxHeight)
                    break;

                MaxHeight = tmpH;
                time = stepSum;
            }

            return MaxHeight;
        }

        public static Vector3 PredictPositionAt(FlightSimulator simulator, float time, out Vector3 velocity)
        {
            velocity = Vector3.Zero;
            float step = 0.16f;
            // Takes whole 0.16 s steps first, then one remainder step, so time 0.5 gives 3 steps
            // (0.48) plus 0.02. velocity is read only after whole steps and stays zero when time
            // is under 0.16. A drop below Y 0 returns Vector3.Zero at once.
            int iters = (int)Math.Floor(time/step);
            for (int i = 0; i < iters; i++)
            {
                simulator.Update(step);
                velocity = simulator.CurrentVelocity;
                if (simulator.CurrentPosition.Y < 0)
                    return Vector3.Zero;
            }
            simulator.Update(time - iters * step);
            return simulator.CurrentPosition;
        }


        protected static float PredictHeightAt(FlightSimulator simulator, float time)
        {
            Vector3 tmp;
            var pos = PredictPositionAt(simulator, time, out tmp);
            return pos.Y;
        }
    }
}
