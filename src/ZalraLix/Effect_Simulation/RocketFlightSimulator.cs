/*
 * Flies a rocket by giving the integrator an acceleration made of gravity, thrust along the fixed
 * launch direction scaled by a throttle profile, and quadratic air drag. The throttle ramps up
 * over the first 6% of the burn, stays full until 70%, falls to zero at the end of the burn and
 * stays zero afterwards. Update keeps the rocket from sinking below ground at its start point and
 * holds its direction on the launch line near the ground.
 */
using System;
using SlimEngine;
using SlimDX;

namespace ZalraLix.Effect_Simulation
{
   internal class RocketFlightSimulator : FlightSimulator
   {
      Vector3Double launchDirection;
      Vector3Double startPosition;

      float burnDuration;
      float TopAcceleration;

      /// <summary>
      /// The Throttle of the Main Engine;
      /// </summary>
      public double CurrentThrottle { get; private set; }

      /// <summary>
      /// Below this altitude the rocket keeps its launch direction
      /// </summary>
      float freeFlyingAltitude = 2;

      // Keep the engine burn constant for the most time.
      float powerUpDuration;
      float shutDownBegin;

      public override bool WillNeverLeaveTheGroundAgain
      {
         get
         {
            // True once the burn is over and the rocket is at or below ground level.
            return ElapsedSimulationTime > burnDuration && CurrentPosition.Y <= 0;
         }
      }

      float powerUpRatio = 0.06f;
      float shutDownRatio = 0.3f;

      public RocketFlightSimulator(Vector3 startPos, Vector3 launchDirection, float burnDuration, float topAcceleration)
         : base(startPos, Vector3.Zero)
      {
         this.TopAcceleration = topAcceleration;
         this.burnDuration = burnDuration;
         launchDirection.Normalize();
         this.launchDirection = launchDirection;
         startPosition = startPos;


         if (burnDuration < 0.001f)
         {
            burnDuration = 0.1f;
         }
         // For a 2 s burn, power-up ends at 0.12 s and shutdown starts at 1.4 s.
         powerUpDuration = burnDuration * powerUpRatio;
         shutDownBegin = burnDuration * (1 - shutDownRatio);
      }

      internal static float PredictMaximumHeightAboveGround(Vector3 startPos, Vector3 launchDirection,
         float burnDur, float topAcceleration, out float time)
      {
         // A separate simulator is built only to run the base height prediction.
         RocketFlightSimulator sim = new RocketFlightSimulator(startPos, launchDirection,
            burnDur, topAcceleration);

         return FlightSimulator.PredictMaximumHeightAboveGround(sim, out time);
      }

      public override void Update(double step)
      {
         base.Update(step);

         if (CurrentState.Position.Y <= 0)
         {
            // Holds the rocket at ground level at the launch X and Z.
            CurrentState.Position = new Vector3Double(startPosition.X, 0, startPosition.Z);
         }


         // Below this height the direction vector is reset to the launch direction.
         if (CurrentState.Position.Y <= freeFlyingAltitude)
         {
            DirectionVector = launchDirection;
         }

      }

      public override Vector3Double GetAcceleration(
          ref RK4PositionIntegrator.State state, double timeStep)
      {
         // Throttle the Rocket dynamically.

         if (ElapsedSimulationTime < powerUpDuration)
         {
            double alpha = ElapsedSimulationTime / powerUpDuration;
            // Eases in: at half of the power-up time the throttle is 1 - 0.25 = 0.75.
            CurrentThrottle = 1 - (1 - alpha) * (1 - alpha);
         }
         else if (ElapsedSimulationTime < shutDownBegin)
         {
            CurrentThrottle = 1;
         }
         else if (ElapsedSimulationTime < burnDuration)
         {
            double alpha = (burnDuration - ElapsedSimulationTime) /
             (burnDuration - shutDownBegin);
            // Quadratic falloff: for a 2 s burn at 1.7 s, alpha is 0.3 / 0.6 = 0.5 and the
            // throttle is 0.25.
            CurrentThrottle = alpha * alpha;
         }
         else
         {
            CurrentThrottle = 0;
         }


         Vector3Double v = state.Velocity;

         // A zero velocity is left as it is, so drag is zero at rest and no zero vector is
         // normalized.
         if (v != Vector3Double.Zero)
         {
            v.Normalize();
         }


         // Air Drag depends quadratically on the velocity.
         // 0.0125 for 12cm Diameter = 0.011775
         Vector3Double dragAcceleration = v * -0.0125f * state.Velocity.LengthSquared();



         // Thrust points along the launch direction, not along the current velocity.
         return G + launchDirection * CurrentThrottle * TopAcceleration + dragAcceleration;
      }


   }
}
