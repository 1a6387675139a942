/*
 * Cue grouper that reports the emitter's position for every light. It keeps a light when the flag
 * from the emitter's nearest-point guess is set, or else when the light's computed maximum
 * intensity reaches the threshold. FindGroup returns null. Lights that fail the threshold are
 * counted in a static counter that all instances share.
 */
using SlimDX;

internal sealed class PointProximityFilter : CueGrouperBase
{
    public PointProximityFilter(ParticleEmitter emitter)
    {
        this.emitter = emitter;
    }

    protected override Vector3 GetPosition(LightSource input)
    {
        return this.emitter.Position;
    }

    protected override bool IsGroupable(LightSource input)
    {
        Vector3 groundPoint;
        bool flag;
        this.emitter.GetNearestPointGuess(input.GetPosition(), out groundPoint, out flag);
        if (flag)
        {
            return true;
        }
        float num = MultiLightEffect.ComputeMaxIntensity(input.GetPosition(), groundPoint, input.GetColor());
        // A light whose maximum intensity lies below this threshold is rejected.
        bool flag2 = num >= 0.0014285714f;
        if (!flag2)
        {
            PointProximityFilter.rejectedCount++;
        }
        return flag2;
    }

    protected override LightGroup FindGroup(LightSource input)
    {
        return null;
    }

    private ParticleEmitter emitter;

    private static int rejectedCount;
}
