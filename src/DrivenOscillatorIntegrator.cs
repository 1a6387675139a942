/*
 * Integrates a one-dimensional damped motion along X with RK4, starting at startPosition with zero
 * velocity. A constant drive acceleration pushes it while elapsed simulation time is below
 * forceDuration, and damping proportional to velocity slows it throughout.
 */
using SlimEngine;

internal sealed class DrivenOscillatorIntegrator : RK4PositionIntegrator {
    /// <summary>
    /// 2π as a float.
    /// </summary>
    private const float FullTurn = 6.2831855f;
    private const double Damping = 0.1;

    private float driveAcceleration;
    private float phaseOffset;
    private float forceDuration;

    public DrivenOscillatorIntegrator(float phaseOffset, float startPosition, float forceDuration, float driveAcceleration)
        : base(new SlimDX.Vector3(startPosition, 0f, 0f), new SlimDX.Vector3(0f, 0f, 0f)) {
        SetPhaseOffset(phaseOffset);
        SetForceDuration(forceDuration);
        this.driveAcceleration = driveAcceleration;
    }

    public float GetPhaseOffset() {
        return phaseOffset;
    }

    private void SetPhaseOffset(float value) {
        phaseOffset = value;
    }

    public float GetForceDuration() {
        return forceDuration;
    }

    public void SetForceDuration(float value) {
        forceDuration = value;
    }

    public float GetWrappedPosition() {
        // C# % keeps the sign of the dividend, so a negative X gives a result in (−2π, 0].
        return CurrentPosition.X % FullTurn;
    }

    /// <summary>
    /// Example: drive 2 and velocity 5 give 2 − 0.5 = 1.5 while the force lasts, then −0.5
    /// afterwards. The cut-off checks ElapsedSimulationTime, not the time argument.
    /// </summary>
    public override Vector3Double GetAcceleration(ref RK4PositionIntegrator.State state, double time) {
        double acceleration = 0d;
        if (ElapsedSimulationTime < GetForceDuration()) {
            acceleration += driveAcceleration;
        }
        acceleration -= state.Velocity.X * Damping;
        return new Vector3Double(acceleration, 0d, 0d);
    }
}
