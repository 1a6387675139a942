using System;
using System.Collections.Generic;

/// <summary>
/// A flight over terrain: the RK4 flight of FlightSimulator (gravity of 9.81 downward, plus what
/// subclasses add in GetAcceleration), where the ground is the height the terrain gives at the
/// object's X and Z.
/// </summary>
internal abstract class BallisticSimulator : ZalraLix.Effect_Simulation.FlightSimulator
{
    /// <summary>
    /// Longest flight the static predictions simulate, in seconds.
    /// </summary>
    private const float MaximumFlightTime = 200f;

    /// <summary>
    /// Step of the static predictions, in seconds.
    /// </summary>
    private const float PredictionStep = 0.02f;

    protected readonly ZalraLix.IHeightDetermination heightDetermination;

    /// <summary>
    /// A null terrain means flat ground at height 0.
    /// </summary>
    protected BallisticSimulator(SlimDX.Vector3 start, SlimDX.Vector3 velocity, ZalraLix.IHeightDetermination terrain)
        : base(start, velocity)
    {
        heightDetermination = terrain ?? ZalraLix.FixedHeightTerrain.ZeroHeight;
    }

    /// <summary>
    /// The constant gravity acceleration that GetAcceleration adds.
    /// </summary>
    protected SlimEngine.Vector3Double gravity
    {
        get { return G; }
    }

    /// <summary>
    /// Whether the object has come to rest on the ground for good.
    /// </summary>
    public abstract bool IsSettled();

    public override bool WillNeverLeaveTheGroundAgain
    {
        get { return IsSettled(); }
    }

    /// <summary>
    /// Whether the position is at or below the terrain under it.
    /// </summary>
    public bool IsOnGround(SlimDX.Vector3 position)
    {
        return position.Y <= heightDetermination.GetHeight(position.X, position.Z);
    }

    /// <summary>
    /// Samples the flight: nrSteps states between startTime and endTime, counted from the start
    /// of the flight. This advances this simulator's own state.
    /// </summary>
    public IList<SlimEngine.RK4PositionIntegrator.State> GetPositions(float startTime, float endTime, int nrSteps)
    {
        return PrecalculateFlightPath(startTime, endTime, nrSteps);
    }

    /// <summary>
    /// Flies the simulator until it settles and returns the flight time; distance is then the
    /// horizontal distance from the start. A flight that does not settle within 200 s returns
    /// that time and the distance reached.
    /// </summary>
    public static float ComputeLandingTime(BallisticSimulator simulator, out float distance)
    {
        SlimDX.Vector3 start = simulator.CurrentPosition;
        float time = 0;
        while (time < MaximumFlightTime && !simulator.IsSettled())
        {
            simulator.Update(PredictionStep);
            time += PredictionStep;
        }
        distance = HorizontalDistance(start, simulator.CurrentPosition);
        return time;
    }

    /// <summary>
    /// The horizontal distance from the start at which the flight, on its way down, reaches the
    /// given height (or the ground, if that comes first). The crossing is interpolated between
    /// two steps.
    /// </summary>
    public static float ComputeLandingRange(BallisticSimulator simulator, float height)
    {
        SlimDX.Vector3 start = simulator.CurrentPosition;
        SlimDX.Vector3 previous = start;
        float time = 0;
        while (time < MaximumFlightTime && !simulator.IsSettled())
        {
            simulator.Update(PredictionStep);
            time += PredictionStep;
            SlimDX.Vector3 current = simulator.CurrentPosition;
            if (current.Y < previous.Y && current.Y <= height && previous.Y > height)
            {
                float fraction = (previous.Y - height) / (previous.Y - current.Y);
                return HorizontalDistance(start, SlimDX.Vector3.Lerp(previous, current, fraction));
            }
            previous = current;
        }
        return HorizontalDistance(start, simulator.CurrentPosition);
    }

    private static float HorizontalDistance(SlimDX.Vector3 a, SlimDX.Vector3 b)
    {
        float dx = b.X - a.X;
        float dz = b.Z - a.Z;
        return (float)Math.Sqrt(dx * dx + dz * dz);
    }
}
