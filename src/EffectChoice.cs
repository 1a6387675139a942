using ZalraLix;
using ZalraLix.Effects;

/// <summary>
/// The effect and override chosen in the effect dialog, handed from the edit command to the
/// code that places or previews it.
/// </summary>
internal sealed class EffectChoice
{
    public readonly EffectIdentifier Effect;

    public readonly Override Override;

    public EffectChoice(EffectIdentifier effect, Override ovr)
    {
        this.Effect = effect;
        this.Override = ovr;
    }
}
