/*
 * Keeps only the effects whose file name starts with the user effect path from the global
 * settings. The count and choreography arguments are not used.
 */
using System;
using System.Linq.Bridge;

internal sealed class UserEffectFilter : ZalraLix.UI.Effect_Editing.IEffectFilter
{
    public System.Collections.Generic.IList<ZalraLix.Effects.FireworkEffect>
        Filter(System.Collections.Generic.IList<ZalraLix.Effects.FireworkEffect> effects, int count,
               ZalraLix.Choreography choreography)
    {
        var s = effects;
        return s.Where(effect => IsUserEffect(effect)).ToList();
    }

    private static bool IsUserEffect(ZalraLix.Effects.FireworkEffect effect)
    {
        // StartsWith with a single string argument compares case-sensitively, using the current
        // culture.
        return
            effect.FileName.StartsWith(ZalraLix.GlobalSettings.GetInstance().UserEffectPath);
    }
}
