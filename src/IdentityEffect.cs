/// <summary>
/// An effect that returns its input unchanged and never loops.
/// </summary>
sealed class IdentityEffect : IEffect
{
    public override float Evaluate(float value) => value;

    public override bool IsLooping => false;
}
