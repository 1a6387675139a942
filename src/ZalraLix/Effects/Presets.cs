using System.Collections.Generic;

namespace ZalraLix.Effects
{
    /// <summary>
    /// Effects made on the spot, for trying the renderer out.
    /// </summary>
    internal static class Presets
    {
        /// <summary>
        /// Default shells whose stars each burn in a random colour.
        /// </summary>
        internal static IList<FireworkEffect> CreateSomeRandomly(int count)
        {
            var effects = new List<FireworkEffect>(count);
            for (int i = 0; i < count; i++)
            {
                FireworkEffect effect = FireworkEffect.NewDefaultShell();
                foreach (Shell shell in effect.GetChildrenByType<Shell>())
                    foreach (BurstingCharge charge in shell.GetChildrenByType<BurstingCharge>())
                        foreach (Stars stars in charge.GetChildrenByType<Stars>())
                            stars.Color = BurnColor.RandomColor();
                effects.Add(effect);
            }
            return effects;
        }
    }
}
