using SlimDX;

/// <summary>
/// Groups lights that have no object to light: a light joins the nearest group within
/// GroupRadius of its own position, or starts a new group there.
/// </summary>
internal sealed class NearbyLightGrouper : CueGrouperBase
{
    private const float GroupRadius = 40f;

    protected override Vector3 GetPosition(LightSource light)
    {
        return light.GetPosition();
    }

    protected override LightGroup FindGroup(LightSource light)
    {
        LightGroup best = null;
        float bestDistance = GroupRadius;
        foreach (LightGroup group in pending)
        {
            float distance = (group.Position - light.GetPosition()).Length();
            if (distance < bestDistance)
            {
                best = group;
                bestDistance = distance;
            }
        }
        return best;
    }
}
