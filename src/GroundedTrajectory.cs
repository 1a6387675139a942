/// <summary>
/// Simulates a projectile under gravity and quadratic air drag on top of BallisticSimulator, and
/// pins it to the terrain once it touches ground. GetAcceleration feeds the integrator gravity plus
/// drag over mass; Update lets the base step the state, then snaps the height to the terrain and
/// zeroes velocity while on ground. The static helpers build a throwaway trajectory and ask the
/// base class for landing time or range, or sample its states at fixed steps.
/// </summary>
internal sealed class GroundedTrajectory : BallisticSimulator
{
    private double crossSection;
    private double mass;
    private double airDensity = 1.2;
    private double dragCoefficient = 0.6299999952316284;
    public GroundedTrajectory(SlimDX.Vector3 start, SlimDX.Vector3 velocity, double mass, double crossSection, ZalraLix.IHeightDetermination terrain) : base(start, velocity, terrain)
    {
        // A mass of zero or less becomes 1, so the 1/mass factor in GetAcceleration stays finite.
        if (mass <= 0d)
        {
            mass = 1d;
        }
        this.mass = mass;
        this.crossSection = crossSection;
    }
    public static float FindLandingTime(SlimDX.Vector3 velocity, float mass, float crossSection, out float distance)
    {
        GroundedTrajectory trajectory = new GroundedTrajectory(SlimDX.Vector3.Zero, velocity, mass, crossSection, ZalraLix.FixedHeightTerrain.ZeroHeight);
        return BallisticSimulator.ComputeLandingTime(trajectory, out distance);
    }
    internal static float FindLandingRange(SlimDX.Vector3 velocity, float mass, float crossSection, float height, ZalraLix.IHeightDetermination terrain)
    {
        GroundedTrajectory trajectory = new GroundedTrajectory(SlimDX.Vector3.Zero, velocity, mass, crossSection, terrain);
        return BallisticSimulator.ComputeLandingRange(trajectory, height);
    }
    public static System.Collections.Generic.IList<SlimEngine.RK4PositionIntegrator.State> SampleTrajectory(SlimDX.Vector3 start, SlimDX.Vector3 velocity, float mass, float crossSection, float startTime, float endTime, int sampleCount, ZalraLix.IHeightDetermination terrain)
    {
        // Zero samples returns an empty list before stepLength would divide by zero.
        if (sampleCount == 0)
        {
            return new System.Collections.Generic.List<SlimEngine.RK4PositionIntegrator.State>();
        }
        System.Collections.Generic.List<SlimEngine.RK4PositionIntegrator.State> samples;
        GroundedTrajectory trajectory;
        int step;
        float stepLength, span;
        span = endTime - startTime;
        stepLength = span / sampleCount;
        samples = new System.Collections.Generic.List<SlimEngine.RK4PositionIntegrator.State>(sampleCount);
        trajectory = new GroundedTrajectory(start, velocity, mass, crossSection, terrain);
        step = 0;
        // Time counts from 0, not startTime: earlier steps are simulated but not recorded. Start
        // 1, end 3 and 4 samples give a step of 0.5; times 0 and 0.5 are skipped, and states at 1,
        // 1.5, 2 and 2.5 are kept.
        while (samples.Count < sampleCount)
        {
            float time = step * stepLength;
            if (time >= startTime)
            {
                samples.Add(trajectory.CurrentState);
            }
            trajectory.Update(stepLength);
            step = step + 1;
        }
        return samples;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsSettled()
    {
        // Requiring more than 0.1 of simulated time keeps a shot fired from the ground from
        // counting as settled at once.
        return base.ElapsedSimulationTime > 0.10000000149011612 && IsOnGround(base.CurrentPosition);
    }
    public override void Update(double elapsed)
    {
        base.Update(elapsed);
        if (IsOnGround(base.CurrentPosition))
        {
            CurrentState.Position = new SlimEngine.Vector3Double((double)base.CurrentPosition.X, (double)heightDetermination.GetHeight(base.CurrentPosition.X, base.CurrentPosition.Z), (double)base.CurrentPosition.Z);
            CurrentState.Velocity = SlimEngine.Vector3Double.Zero;
        }
    }
    public override SlimEngine.Vector3Double GetAcceleration(ref SlimEngine.RK4PositionIntegrator.State state, double time)
    {
        SlimEngine.Vector3Double direction = state.Velocity;
        if (direction != SlimEngine.Vector3Double.Zero)
        {
            direction.Normalize();
        }
        // Drag is −v̂·|v|²·1.2·A·0.63·0.6. At speed 10 with A=0.01 that is 0.4536, so a mass of
        // 0.5 decelerates by about 0.91. A zero velocity skips Normalize and gives no drag.
        SlimEngine.Vector3Double drag = direction * -state.Velocity.LengthSquared() * airDensity * crossSection * dragCoefficient * 0.6;
        return gravity + drag * (1d / mass);
    }
}
