/// <summary>
/// A script that runs in the main window, one step per frame, when the program is started for an
/// unattended render (MainForm.scriptHost). Start runs Begin once the window is set up. On each
/// frame OnFrame runs BeginFrame, on the first frame Action, and on later frames RunNextTest while
/// HasPendingTests. The job runs until then and for as long as IsAvailable; the main window closes
/// once it has ended and no video export is running.
/// </summary>
internal abstract class RenderJob
{
    private System.Action<FrameContext> engineReady;
    private bool actionDone;

    /// <summary>
    /// Adds a handler that runs with the base Action, once the job has set up the show and its
    /// renderer.
    /// </summary>
    public void AddEngineReadyHandler(System.Action<FrameContext> handler)
    {
        this.engineReady += handler;
    }

    public void Start(FrameContext context)
    {
        this.Begin(context);
    }

    public void OnFrame(FrameContext context)
    {
        this.BeginFrame(context);
        if (!this.actionDone)
        {
            this.actionDone = true;
            this.Action(context);
        }
        else if (this.HasPendingTests())
        {
            this.RunNextTest(context);
        }
    }

    public bool IsRunning()
    {
        return !this.actionDone || this.HasPendingTests() || this.IsAvailable();
    }

    /// <summary>
    /// Runs once, when the main window is set up.
    /// </summary>
    public virtual void Begin(FrameContext context)
    {
    }

    /// <summary>
    /// Runs at the start of every frame.
    /// </summary>
    public virtual void BeginFrame(FrameContext context)
    {
    }

    /// <summary>
    /// The step of the first frame. The base runs the handlers added through AddEngineReadyHandler.
    /// </summary>
    public virtual void Action(FrameContext context)
    {
        if (this.engineReady != null)
        {
            this.engineReady(context);
        }
    }

    /// <summary>
    /// The step of each later frame while HasPendingTests.
    /// </summary>
    public virtual void RunNextTest(FrameContext context)
    {
    }

    public virtual bool HasPendingTests()
    {
        return false;
    }

    /// <summary>
    /// Whether the job still waits for something, such as a video being written.
    /// </summary>
    public virtual bool IsAvailable()
    {
        return false;
    }
}
