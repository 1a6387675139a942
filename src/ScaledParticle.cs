/*
 * Cue item whose size is multiplied by 5.5 before it reaches the base constructor; a size of 2
 * becomes 11.
 */
using SlimDX;

internal sealed class ScaledParticle : CueItem {
    private const float SizeFactor = 5.5f;

    public ScaledParticle(Vector3 position, Color4 color, float size, float value1, float value2, float value3, float value4, float value5, float value6)
        : base(position, color, size * SizeFactor, value1, value2, value3, value4, value5, value6) {
    }
}
