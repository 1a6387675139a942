/*
 * Declares contracts for filtering firework effects by a minimum remaining quantity within a
 * choreography, and for an editor bound to one effect node.
 */
using System.Collections.Generic;
using ZalraLix.Effects;

namespace ZalraLix.UI.Effect_Editing
{
    public interface IEffectFilter
    {
        IList<FireworkEffect> Filter(IList<FireworkEffect> effects, int minQuantityRemaining, ZalraLix.Choreography choreography);
    }

    public interface IEffectNodeEditor
    {
        BaseEffectNode Node { get; set; }
    }
}
