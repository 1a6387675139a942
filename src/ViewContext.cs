using System;
using SlimEngine;
using ZalraLix;

/// <summary>
/// The playback and camera commands of the show editor: start and stop live playback, and
/// switch the 3D view between the static camera and the camera that follows the show's camera
/// moves.
/// </summary>
internal sealed class ViewContext
{
    /// <summary>
    /// Switches the camera: FollowCamera on uses the show's camera moves, off the static
    /// camera.
    /// </summary>
    internal sealed class CameraCommand
    {
        public bool FollowCamera = true;
    }

    /// <summary>
    /// Starts live playback, or stops it while it runs.
    /// </summary>
    internal sealed class LiveRunCommand
    {
    }

    private readonly Sequencer sequencer;

    private readonly FireworkShow show;

    public ViewContext(Sequencer sequencer, FireworkShow show)
    {
        this.sequencer = sequencer;
        this.show = show;
    }

    public bool IsPlaying()
    {
        return sequencer.IsPlaying();
    }

    public void SubscribePlaybackStateChanged(Action<SequencerEvent> handler)
    {
        sequencer.Subscribe(handler);
    }

    public void Execute(LiveRunCommand command)
    {
        if (sequencer.IsPlaying())
        {
            show.StopPlayback();
        }
        else
        {
            sequencer.Play(null);
        }
    }

    public void Execute(CameraCommand command)
    {
        Choreography choreography = sequencer.Choreography;
        if (choreography == null)
        {
            return;
        }
        choreography.ActiveCam = command.FollowCamera ? Choreography.ActiveCamEnum.Moving : Choreography.ActiveCamEnum.Static;
    }
}
