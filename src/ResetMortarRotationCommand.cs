/*
 * Resets mortar rotation on the selected cues. The command is enabled when the selection holds any
 * AutoSequence or BaseFireworkCue.
 */
using ZalraLix;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class ResetMortarRotationCommand : ChoreographyCommand
{
    public ResetMortarRotationCommand()
    {
    }

    [SpecialName]
    public override bool CanExecute()
    {
        return this.selection.OfType<AutoSequence>().Any<AutoSequence>() || this.selection.OfType<BaseFireworkCue>().Any<BaseFireworkCue>();
    }

    public override void Execute(Choreography chor)
    {
        foreach (Cue cue in this.selection)
        {
            if (cue is BaseFireworkCue)
            {
                BaseFireworkCue baseFireworkCue = cue as BaseFireworkCue;
                // Reset returns a value, and that value is assigned back through the property
                // setter.
                baseFireworkCue.MortarRotation = baseFireworkCue.MortarRotation.Reset();
            }
            else if (cue is AutoSequence)
            {
                AutoSequence autoSequence = cue as AutoSequence;
                autoSequence.Start.MortarRotation = autoSequence.Start.MortarRotation.Reset();
                autoSequence.End.MortarRotation = autoSequence.End.MortarRotation.Reset();
                // Recreate is called after both the start and end rotations change. Cues of any
                // other type are skipped.
                autoSequence.Recreate();
            }
        }
    }
}
