/*
 * A locked export constraint, ordered 30, that quantizes with a SnapQuantizer at 0.005 spacing and
 * requires a music check.
 */
using System;
using ZalraLix;
using ZalraLix.Export;

sealed class MinimumCueSpacingConstraint : ModuleBase
{
  private const double MinimumSpacing = 0.005;

  public MinimumCueSpacingConstraint()
  {
    SetLocked(true);
    defaultContext = new SnapQuantizer(MinimumSpacing);
    requiresMusicCheck = true;
  }

  public override int GetOrder()
  {
    return 30;
  }

  internal override bool IsSameGroup(ExportCue first, ExportCue second)
  {
    // The difference is signed: starts 1.003 and 1.000 give 0.003, same group; 1.010 and 1.000
    // give 0.010, not.
    return first.GlobalStartTime - second.GlobalStartTime < MinimumSpacing;
  }

  internal override string GetTypeName()
  {
    return L.Loc(ResourceStrings.DecodeString(-412318454))
      .Replace(ResourceStrings.DecodeString(-412289195), MinimumSpacing.ToString(ResourceStrings.DecodeString(-412300436)));
  }
}
