using System;
using System.Linq;
using SlimDX;
using ZalraLix;

/// <summary>
/// A playing node that flies, such as a shell: the bursts under it take where it is, how it is
/// turned and how fast it moves when their time comes, all worked out from its flight. A resting
/// node stays where it was launched.
/// </summary>
internal abstract class ParamSource : Effect2
{
    /// <summary>
    /// Step of the flight predictions, in seconds.
    /// </summary>
    private const float PredictionStep = 0.02f;

    /// <summary>
    /// Longest flight the predictions follow, in seconds.
    /// </summary>
    private const float MaximumFlightTime = 200f;

    private bool resting;

    protected ParamSource(bool resting)
    {
        this.resting = resting;
    }

    /// <summary>
    /// A new simulation of the node's flight from its launch, over the terrain (flat ground at
    /// height 0 when null).
    /// </summary>
    public abstract BallisticSimulator CreateHeightTracker(IHeightDetermination terrain);

    /// <summary>
    /// How the node is turned, time seconds after its launch.
    /// </summary>
    internal abstract Matrix GetTransform(float time);

    /// <summary>
    /// Sets whether the node rests where it was launched instead of flying.
    /// </summary>
    internal void SetResting(bool value)
    {
        resting = value;
    }

    /// <summary>
    /// Whether the node rests where it was launched.
    /// </summary>
    internal bool IsResting()
    {
        return resting;
    }

    /// <summary>
    /// How the node is turned when a burst time seconds after its launch goes off.
    /// </summary>
    public Matrix GetPositionAndRotationRelativeToEnd(float time)
    {
        return GetTransform(time);
    }

    /// <summary>
    /// Where the node is time seconds after its launch, flying over the terrain; velocity is its
    /// velocity then (zero for a resting node).
    /// </summary>
    public Vector3 GetDiameterRelativeToEnd(float time, IHeightDetermination terrain, out Vector3 velocity)
    {
        BallisticSimulator flight = CreateHeightTracker(terrain);
        if (resting)
        {
            velocity = Vector3.Zero;
            return flight.CurrentPosition;
        }
        float flown = 0f;
        while (flown + PredictionStep < time)
        {
            flight.Update(PredictionStep);
            flown += PredictionStep;
        }
        if (time > flown)
        {
            flight.Update(time - flown);
        }
        velocity = flight.CurrentVelocity;
        return flight.CurrentPosition;
    }

    /// <summary>
    /// The time from the launch to the node's first burst; 0 when no burst hangs under it.
    /// </summary>
    public float GetTailLength()
    {
        BurstEffectNode[] bursts = Children.OfType<BurstEffectNode>().ToArray();
        return bursts.Length == 0 ? 0f : bursts.Min(burst => burst.GetDelay());
    }

    /// <summary>
    /// The time the node flies until it comes to rest on the ground (flat ground at height 0).
    /// </summary>
    public void EstimateTailLength(out float length)
    {
        float distance;
        length = resting ? 0f : BallisticSimulator.ComputeLandingTime(CreateHeightTracker(null), out distance);
    }

    /// <summary>
    /// How high the node gets where it matters: at its last burst when bursts hang under it,
    /// otherwise at the top of its flight (over flat ground).
    /// </summary>
    public virtual float GetHeight()
    {
        BurstEffectNode[] bursts = Children.OfType<BurstEffectNode>().ToArray();
        Vector3 velocity;
        if (bursts.Length > 0)
        {
            return GetDiameterRelativeToEnd(bursts.Max(burst => burst.GetDelay()), null, out velocity).Y;
        }
        BallisticSimulator flight = CreateHeightTracker(null);
        float top = flight.CurrentPosition.Y;
        if (resting)
        {
            return top;
        }
        for (float flown = 0f; flown < MaximumFlightTime && flight.CurrentVelocity.Y > 0f; flown += PredictionStep)
        {
            flight.Update(PredictionStep);
            top = Math.Max(top, flight.CurrentPosition.Y);
        }
        return top;
    }

    /// <summary>
    /// Moves the children on with the context (which carries the node's place for the bursts
    /// under it), then draws the node's billboard at its place this frame, when the camera is
    /// within maxDistance of it. The node is done once all bursts under it have gone off, or,
    /// without bursts, once it rests on the ground; once a burst has gone off, the node is gone
    /// and nothing is drawn.
    /// </summary>
    protected void UpdateAndDrawBillboard(FireworkShow show, UpdateContext context, SlimEngine.Billboard billboard, Vector3 position, Matrix rotation, BallisticSimulator trajectory, float maxDistance)
    {
        base.Update(show, context);
        BurstEffectNode[] bursts = Children.OfType<BurstEffectNode>().ToArray();
        if (bursts.Length > 0 ? bursts.All(burst => burst.IsTriggered()) : trajectory == null || trajectory.WillNeverLeaveTheGroundAgain)
        {
            SetDone(true);
        }
        if (IsDone() || bursts.Any(burst => burst.IsTriggered()))
        {
            return;
        }
        billboard.BPosition = position;
        billboard.Rotation = rotation;
        show.GetRenderer().AddBillboardIfNear(billboard, maxDistance);
    }
}
