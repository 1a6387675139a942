/*
 * Live-playback button whose image follows the playback state. Bind subscribes to the view
 * context's playback-state changes and shows the stop image while playing and the play image
 * otherwise. The live-run command fires on mouse down, and OnClick is overridden to do nothing.
 * Bind must run before any click or image update, because both use the view context.
 */
using SlimEngine;
using ZalraLix;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

internal sealed class ToggleImageButton : BtnLive
{
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    public ToggleImageButton() : base("Start live playback. Shortcut key: P or F9.")
    {
    }

    public void Bind(ViewContext context)
    {
        this.viewContext = context;
        this.viewContext.SubscribePlaybackStateChanged(new Action<SequencerEvent>(this.OnPlaybackStateChanged));
        this.UpdateImage();
    }

    private void UpdateImage()
    {
        if (this.viewContext.IsPlaying())
        {
            base.Image = ButtonImages.GetStopImage();
            return;
        }
        base.Image = ButtonImages.GetPlayImage();
    }

    protected override void OnClick(EventArgs evt)
    {
    }

    protected override void OnMouseDown(MouseEventArgs evt)
    {
        // The command runs before the base mouse-down handling.
        this.viewContext.Execute(new ViewContext.LiveRunCommand());
        base.OnMouseDown(evt);
    }

    private void OnPlaybackStateChanged(SequencerEvent sequencerEvent)
    {
        this.UpdateImage();
    }

    private ViewContext viewContext;
}
