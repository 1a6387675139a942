/*
 * Module that starts locked and active and reports an order of 32.
 */
using System.Runtime.CompilerServices;

internal sealed class FixedSizeEffectGroup : ModuleBase
{
    public FixedSizeEffectGroup()
    {
        base.SetLocked(true);
        this.isActive = true;
    }

    [SpecialName]
    public override int GetOrder()
    {
        return 32;
    }
}
