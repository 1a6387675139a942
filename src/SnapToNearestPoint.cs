/*
 * Groups lights by where they land on a target object's surface. GetPosition uses the target's
 * nearest point to each light, falling back to the light's own position. FindGroup picks from the
 * pending groups the one with the lowest angle-plus-inverse-distance score, under a 90° angle
 * limit.
 */
using System;
using SlimDX;
using SlimEngine;

sealed class SnapToNearestPoint : CueGrouperBase {
    ILitObject target;

    public SnapToNearestPoint(ILitObject target) {
        this.target = target;
    }

    protected override Vector3 GetPosition(LightSource light) {
        Vector3 nearest;
        bool invalid;
        // When the target reports the guess as invalid, the light's own world position is used
        // instead.
        target.GetNearestPointGuess(light.GetWorldPosition(), out nearest, out invalid);
        if (invalid) nearest = light.GetWorldPosition();
        return nearest;
    }

    protected override bool IsGroupable(LightSource light) {
        return base.IsGroupable(light);
    }

    protected override LightGroup FindGroup(LightSource light) {
        float bestScore = float.MaxValue;
        LightGroup best = null;
        float maxAngle = MyMath.DegreeToRad(90f);
        foreach (LightGroup group in pending) {
            Vector3 groupPoint, lightPoint;
            bool groupInvalid, lightInvalid;
            target.GetNearestPointGuess(group.Position, out groupPoint, out groupInvalid);
            target.GetNearestPointGuess(light.GetWorldPosition(), out lightPoint, out lightInvalid);
            if (!groupInvalid && !lightInvalid) {
                float angleAtGroupPoint = MyMath.AngleBetween(group.Position - groupPoint, light.GetWorldPosition() - groupPoint);
                // The larger of the two angles, measured at each surface point between the
                // directions to the group and to the light, is used. The distance floor avoids
                // division by zero. For example, 0.2 rad at 2 units scores 0.7. Groups with an
                // invalid guess, or an angle of 90° or more, are skipped, so null is returned when
                // none qualifies.
                float angleAtLightPoint = MyMath.AngleBetween(group.Position - lightPoint, light.GetWorldPosition() - lightPoint);
                float angle = Math.Max(angleAtGroupPoint, angleAtLightPoint);
                float distance = Math.Max(0.001f, (light.GetWorldPosition() - lightPoint).Length());
                float score = angle + 1f / distance;
                if (score < bestScore && angle < maxAngle) {
                    best = group;
                    bestScore = score;
                }
            }
        }
        return best;
    }
}
