/*
 * Treats a list of cue items as one light at a fixed position aimed at a fixed target. Color,
 * intensity and range are sums over the children, each scaled by the ratio of its distance falloff
 * to the target against the group's own falloff. The bounding sphere's radius is the children's
 * mean AverageIntensity. With no children these values are zero and the group counts as expired,
 * and PruneEmpty removes empty children so that state can be reached.
 */
using System;
using System.Collections.Generic;
using SlimDX;

sealed class LightGroup : LightSource
{
    public readonly Vector3 Position, Target;

    public List<CueItem> Children = new List<CueItem>();

    public LightGroup(Vector3 pos, Vector3 tgt)
    {
        Position = pos;
        Target = tgt;
    }

    /// <summary>
    /// Direction, position, origin and world position all return Position. Target only enters the
    /// falloff weighting.
    /// </summary>
    Vector3 LightSource.GetDirection() => Position;

    public Vector3 GetPosition() => Position;

    public Vector3 GetOrigin() => Position;

    public Vector3 GetWorldPosition() => Position;

    float LightSource.GetRange() => WeightedSum(light => light.GetRange(), Position, Target);

    public float GetRadius() => Bounds.Radius;

    public BoundingSphere GetBoundingSphere() => Bounds;

    /// <summary>
    /// A group is spent once all its lights are.
    /// </summary>
    public bool IsExpired() => IsEmpty();

    /// <summary>
    /// This is a plain mean with no distance weighting: two children at 2 and 4 give 3.
    /// </summary>
    public float AverageIntensity
    {
        get
        {
            float sum = 0f;
            if (Children.Count == 0)
            {
                return 0f;
            }
            foreach (CueItem child in Children)
            {
                sum += child.AverageIntensity;
            }
            return sum / Children.Count;
        }
    }

    public BoundingSphere Bounds => new BoundingSphere(Position, AverageIntensity);

    /// <summary>
    /// Each child's weight is falloff(child direction, target) / falloff(source, target). With a
    /// source falloff of 2 and a child falloff of 1, the child adds half its value. The divisor is
    /// clamped to 0.0001 so a zero source falloff cannot divide by zero. Weights are not
    /// normalized, so the sum grows with the number of children.
    /// </summary>
    float WeightedSum(Func<LightSource, float> selector, Vector3 sourcePos, Vector3 targetPos)
    {
        float sum = 0f;
        if (Children.Count == 0)
        {
            return sum;
        }
        float dist = Math.Max(MultiLightEffect.ComputeDistanceFalloff(sourcePos, targetPos), 0.0001f);

        foreach (CueItem shell in Children)
        {
            float distShell = MultiLightEffect.ComputeDistanceFalloff(shell.GetDirection(), targetPos);
            float weight = distShell / dist;
            sum += selector(shell) * weight;
        }
        return sum;
    }

    /// <summary>
    /// Same weighting as WeightedSum, applied to colors. With no children it returns the default
    /// color, whose components are all zero.
    /// </summary>
    Color4 WeightedColor(Func<LightSource, Color4> selector, Vector3 sourcePos, Vector3 targetPos)
    {
        Color4 color = default(Color4);
        if (Children.Count == 0)
        {
            return color;
        }
        float dist = Math.Max(MultiLightEffect.ComputeDistanceFalloff(sourcePos, targetPos), 0.0001f);

        foreach (CueItem shell in Children)
        {
            float distShell = MultiLightEffect.ComputeDistanceFalloff(shell.GetDirection(), targetPos);
            float weight = distShell / dist;
            color += selector(shell) * weight;
        }
        return color;
    }

    /// <summary>
    /// Intensity-weighted mean of the child directions: a child at the origin with intensity 1 and
    /// one at (4,0,0) with intensity 3 give (3,0,0). When the intensities sum to zero, including
    /// when there are no children, the result is Vector3.Zero instead of a division by zero.
    /// </summary>
    public Vector3 WeightedCenter()
    {
        Vector3 center = Vector3.Zero;
        float totalIntensity = 0f;
        foreach (CueItem shell in Children)
        {
            center += shell.GetDirection() * shell.Intensity;
            totalIntensity += shell.Intensity;
        }
        if (totalIntensity == 0f)
        {
            return Vector3.Zero;
        }
        return center / totalIntensity;
    }

    public Color4 GetColor() => WeightedColor(light => light.GetColor(), Position, Target);

    public Color4 DirectColor => ColorAt(Position, Target);

    public Color4 ColorAt(Vector3 sourcePos, Vector3 targetPos) => WeightedColor(light => light.DirectColor, sourcePos, targetPos);

    public Color4 GetCenterColor => WeightedColor(light => light.GetCenterColor, Position, Target);

    internal float IntensityAt(Vector3 sourcePos, Vector3 targetPos) => WeightedSum(light => light.Intensity, sourcePos, targetPos);

    public float Intensity => IntensityAt(Position, Target);

    /// <summary>
    /// Walks backwards so that RemoveAt does not shift unvisited items past the index.
    /// </summary>
    internal void PruneEmpty()
    {
        for (int i = Children.Count - 1; i >= 0; i--)
        {
            if (Children[i].IsEmpty())
            {
                Children.RemoveAt(i);
            }
        }
    }

    public bool IsEmpty() => Children.Count == 0;

    public ZalraLix.Graphics.LightInfoStruct ToLightInfo()
    {
        ZalraLix.Graphics.LightInfoStruct lis = new ZalraLix.Graphics.LightInfoStruct()
        {
            Color = GetColor(),
            Position = Position
        };
        return lis;
    }
}
