using System;
using SlimDX;

namespace SlimEngine
{
    /// <summary>
    /// Integrates the motion of a point mass with the classic fourth-order Runge-Kutta method.
    /// Subclasses give the acceleration (gravity, drag, thrust ...) in GetAcceleration; Update
    /// advances position, velocity and the elapsed time by one step.
    /// </summary>
    public abstract class RK4PositionIntegrator
    {
        /// <summary>
        /// Position and velocity at one moment of the flight.
        /// </summary>
        public struct State
        {
            public Vector3Double Position;
            public Vector3Double Velocity;

            public State(Vector3Double position, Vector3Double velocity)
            {
                Position = position;
                Velocity = velocity;
            }
        }

        /// <summary>
        /// A field, so that subclasses can pin position or velocity after a step (e.g. on the
        /// ground).
        /// </summary>
        public State CurrentState;

        /// <summary>
        /// The direction the flying object points to. Update keeps it along the velocity while
        /// there is any; subclasses may hold it (a rocket keeps its launch direction near the
        /// ground). A resting object keeps its last direction.
        /// </summary>
        public Vector3Double DirectionVector;

        private double elapsedSimulationTime;

        protected RK4PositionIntegrator(Vector3 startPosition, Vector3 startVelocity)
        {
            CurrentState = new State(startPosition, startVelocity);
            DirectionVector = startVelocity;
            if (DirectionVector == Vector3Double.Zero)
            {
                DirectionVector = new Vector3Double(0, 1, 0);
            }
            DirectionVector.Normalize();
        }

        /// <summary>
        /// Simulated seconds since the start, summed over all Update steps.
        /// </summary>
        public double ElapsedSimulationTime
        {
            get { return elapsedSimulationTime; }
        }

        public Vector3 CurrentPosition
        {
            get { return CurrentState.Position; }
        }

        public Vector3 CurrentVelocity
        {
            get { return CurrentState.Velocity; }
        }

        /// <summary>
        /// The rotation that turns the model's Y axis into the flight direction.
        /// </summary>
        public Matrix RotationMatrix
        {
            get
            {
                Matrix result;
                GetRotationMatrix(new Vector3(0, 1, 0), out result);
                return result;
            }
        }

        /// <summary>
        /// The acceleration at the given state; time is the simulated time of that state, inside
        /// the current step.
        /// </summary>
        public abstract Vector3Double GetAcceleration(ref State state, double time);

        /// <summary>
        /// Advances the state by step seconds. A step of 0 or less changes nothing.
        /// </summary>
        public virtual void Update(double step)
        {
            if (step <= 0)
            {
                return;
            }

            double t = elapsedSimulationTime;
            double half = step * 0.5;
            State s0 = CurrentState;

            // k1 at the start, k2 and k3 at the middle, k4 at the end of the step.
            Vector3Double k1x = s0.Velocity;
            Vector3Double k1v = GetAcceleration(ref s0, t);

            State s1 = new State(s0.Position + k1x * half, s0.Velocity + k1v * half);
            Vector3Double k2x = s1.Velocity;
            Vector3Double k2v = GetAcceleration(ref s1, t + half);

            State s2 = new State(s0.Position + k2x * half, s0.Velocity + k2v * half);
            Vector3Double k3x = s2.Velocity;
            Vector3Double k3v = GetAcceleration(ref s2, t + half);

            State s3 = new State(s0.Position + k3x * step, s0.Velocity + k3v * step);
            Vector3Double k4x = s3.Velocity;
            Vector3Double k4v = GetAcceleration(ref s3, t + step);

            CurrentState.Position = s0.Position + (k1x + k2x * 2 + k3x * 2 + k4x) * (step / 6);
            CurrentState.Velocity = s0.Velocity + (k1v + k2v * 2 + k3v * 2 + k4v) * (step / 6);
            elapsedSimulationTime += step;

            if (CurrentState.Velocity != Vector3Double.Zero)
            {
                DirectionVector = CurrentState.Velocity;
                DirectionVector.Normalize();
            }
        }

        /// <summary>
        /// The rotation that turns the given model axis into DirectionVector, about the axis
        /// perpendicular to both. Opposite directions turn half a revolution about a perpendicular
        /// axis.
        /// </summary>
        public void GetRotationMatrix(Vector3 up, out Matrix result)
        {
            Vector3 direction = DirectionVector;
            up.Normalize();
            direction.Normalize();
            float cos = Math.Max(-1f, Math.Min(1f, Vector3.Dot(up, direction)));
            Vector3 axis = Vector3.Cross(up, direction);

            if (axis.LengthSquared() < 1e-12f)
            {
                if (cos > 0)
                {
                    result = Matrix.Identity;
                    return;
                }
                // Opposite: any axis perpendicular to up will do.
                axis = Vector3.Cross(up, Math.Abs(up.X) < 0.9f ? new Vector3(1, 0, 0) : new Vector3(0, 0, 1));
            }
            axis.Normalize();
            result = Matrix.RotationAxis(axis, (float)Math.Acos(cos));
        }
    }
}
