using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;

/// <summary>
/// Changes the effect of the selected firework cues through the effect dialog. With several
/// cues selected, all of them get the chosen effect.
/// </summary>
internal sealed class ChangeEffectCommand : ChoreographyCommand
{
    private readonly EditorHost editorHost;

    private readonly EffectSelector effectSelector;

    private ICueWithFirework target;

    private PopupMode layout;

    public ChangeEffectCommand(EditorHost editorHost, EffectSelector effectSelector)
    {
        this.editorHost = editorHost;
        this.effectSelector = effectSelector;
    }

    /// <summary>
    /// The effect editor can be opened from the dialog only while the editor panels live in the
    /// main window.
    /// </summary>
    internal void OnLayoutChanged(MainLayoutManager.LayoutChangedArgs args)
    {
        this.layout = args.Layout;
    }

    /// <summary>
    /// Takes the firework cues of the new selection as the ones to change.
    /// </summary>
    internal void SetTargetCues(CueList cues)
    {
        this.target = cues.GetFireworkCues();
    }

    public override bool CanExecute()
    {
        return this.target != null;
    }

    public override void Execute(Choreography chor)
    {
        if (this.target == null || chor == null)
        {
            return;
        }
        this.effectSelector.ShowForCue(L.Loc("Change effect"), this.target, this.layout == PopupMode.Popup, chor.Spec, chor, null, false);
        editorHost.RefreshTimeline();
    }
}
