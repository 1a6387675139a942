using System.Windows.Forms;

/// <summary>
/// Something drawn on top of a cue's panel in the timeline, after the panel itself.
/// </summary>
internal abstract class CueOverlay
{
    protected CueOverlay()
    {
    }

    public abstract void Paint(Control control, PaintEventArgs e);
}
