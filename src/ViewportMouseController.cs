/// <summary>
/// Base for mouse-driven viewport controllers. The constructor hooks move, down and wheel handlers
/// on the target's render control plus a frame-start callback on the show, and Dispose unhooks
/// those same four. Subclasses supply mouse-down and mouse-move handling and may override the wheel
/// handler. At each frame start, OnSceneChanged rebuilds the ShortcutFilter when the show's main
/// form differs from the one it holds.
/// </summary>
internal abstract class ViewportMouseController : System.IDisposable
{
    protected readonly System.Windows.Forms.Control MouseTarget;
    protected ShortcutFilter FormHolder;
    private readonly FireworkShow show;
    protected readonly SlimEngine.ITimer FrameTimer;
    protected abstract void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e);
    protected abstract void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e);
    public ViewportMouseController(CameraTarget target)
    {
        // If the target is not a Form, the as cast passes null to ShortcutFilter.
        FormHolder = new ShortcutFilter((object)target as System.Windows.Forms.Form);
        MouseTarget = target.GetRenderControl();
        MouseTarget.MouseMove += new System.Windows.Forms.MouseEventHandler(OnMouseMove);
        MouseTarget.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown);
        MouseTarget.MouseWheel += new System.Windows.Forms.MouseEventHandler(OnMouseWheel);
        show = target.GetShow();
        FrameTimer = show.GetTimer();
        show.AddFrameStarting(new System.Action(OnSceneChanged));
    }
    protected virtual void OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
    {
    }
    public virtual void Dispose()
    {
        MouseTarget.MouseMove -= new System.Windows.Forms.MouseEventHandler(OnMouseMove);
        MouseTarget.MouseDown -= new System.Windows.Forms.MouseEventHandler(OnMouseDown);
        MouseTarget.MouseWheel -= new System.Windows.Forms.MouseEventHandler(OnMouseWheel);
        // A new delegate removes the old subscription because delegates compare equal by target
        // and method.
        show.RemoveFrameStarting(new System.Action(OnSceneChanged));
    }
    internal virtual void OnSceneChanged()
    {
        if ((object)FireworkShow.mainForm != null)
        {
            if ((object)FormHolder.form != (object)FireworkShow.mainForm)
            {
                FormHolder = new ShortcutFilter(FireworkShow.mainForm);
            }
        }
    }
}
