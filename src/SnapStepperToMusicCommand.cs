/*
 * Snaps one stepper to the beats of the music that plays at its start time, or at its end time if
 * nothing plays at the start. When the selection, the music or the beat data does not fit, a
 * message tells the user.
 */
using ZalraLix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class SnapStepperToMusicCommand : ChoreographyCommand
{
    public SnapStepperToMusicCommand()
    {
    }

    [SpecialName]
    public override bool CanExecute()
    {
        // The command is enabled when the selection contains at least one AutoSequence.
        return this.selection.Cues.Count > 0 && this.selection.Cues.OfType<AutoSequence>().Any();
    }

    public override void Execute(Choreography chor)
    {
        // Selecting more than one cue stops with a message. The stepper is then taken from the
        // viewstate's focused cue, not from the selection.
        if (this.selection.Cues.Count > 1)
        {
            Dialogs.ShowMessage(L.Loc("Select a stepper in a single cue."));
            return;
        }
        // Single throws unless FocusedCue holds exactly one item. If that item is not a Stepper,
        // nothing happens.
        if (chor.ChViewstate.FocusedCue.Single() is Stepper)
        {
            Stepper t = chor.ChViewstate.FocusedCue.First() as Stepper;
            List<MusicCue> musicPlayingAt = chor.GetMusicPlayingAt(t.StartTime);
            if (musicPlayingAt.Count == 0)
            {
                musicPlayingAt = chor.GetMusicPlayingAt(t.EndTime);
            }
            if (musicPlayingAt.Count == 0)
            {
                Dialogs.ShowMessage(L.Loc("No music cue found at this time."));
                return;
            }
            // Only the first music cue found at that time is used.
            if (!musicPlayingAt[0].HasBeatInformation)
            {
                Dialogs.ShowMessage(L.Loc("The music cue has no beats detected. Use the smaller surrounding circles to snap the stepper to specific angles."));
                return;
            }
            try
            {
                chor.Snapping.SnapStepper(t, musicPlayingAt[0]);
            }
            catch (OverflowException)
            {
                // An overflow from snapping shows an error dialog instead of propagating.
                Dialogs.ShowError("OverflowException: All cues are snapped to the same angle.", null);
            }
        }
    }
}
