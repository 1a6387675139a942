/*
 * A singleton effect filter that returns the given list object unchanged, ignoring index and
 * choreography; the private constructor leaves Instance as the only instance.
 */
using System.Collections.Generic;
using ZalraLix.Effects;
using ZalraLix.UI.Effect_Editing;

sealed class PassThroughEffectFilter : IEffectFilter
{
  private PassThroughEffectFilter()
  {
  }

  public static readonly IEffectFilter Instance = new PassThroughEffectFilter();

  public IList<FireworkEffect> Filter(IList<FireworkEffect> effects, int index, ZalraLix.Choreography choreography)
  {
    return effects;
  }
}
