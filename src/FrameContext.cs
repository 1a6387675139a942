/// <summary>
/// What a render job reaches on each frame: the main window and the show it runs.
/// </summary>
internal sealed class FrameContext
{
    public FrameContext(FireworkShow show, MainForm mainForm)
    {
        this.Show = show;
        this.MainForm = mainForm;
    }

    public FireworkShow Show { get; private set; }

    /// <summary>
    /// The show, as the host of the renderer.
    /// </summary>
    public FireworkShow Host
    {
        get { return this.Show; }
    }

    public MainForm MainForm { get; private set; }
}
