/*
 * Creates one instance of each editing command for a choreography and then forwards later updates
 * to them. Refresh gives a single cue list to the parts that accept one. OnLayoutChanged reaches
 * only the edit and change-effect commands, and SetChoreography reaches only the edit command.
 */
using SlimEngine;

/// <summary>
/// Holds the editing parts for one choreography and passes cue lists and layout changes on to them.
/// </summary>
internal sealed class ChoreographyHub
{
    private readonly ChangeEffectCommand changeEffectCommand;

    private readonly ChoreographyEditCommand editCommand;

    public readonly MenuBinder pasteBinder;

    public readonly DeleteSelectedCuesCommand deleteCommand;

    public readonly ChoreographyExecuteHandler editFireworkCommand;

    public readonly ZalraLixShared.ICommand<ZalraLix.Cue> cueCommand;

    public readonly ViewContext viewContext;

    public readonly FloatCommandAdapter seekCommand;

    /// <summary>
    /// These four commands take no constructor arguments and are created before the constructor
    /// body runs, so their only input from the hub is the cue list passed in Refresh.
    /// </summary>
    public readonly SnapStepperToMusicCommand snapStepperToMusicCommand = new SnapStepperToMusicCommand();

    public readonly SelectAllCommand selectAllCommand = new SelectAllCommand();

    public readonly ReverseSequenceAction reverseSequenceAction = new ReverseSequenceAction();

    public readonly ResetMortarRotationCommand resetMortarRotationCommand = new ResetMortarRotationCommand();

    public ChoreographyHub(Sequencer sequencer, EditorHost editorHost, EffectSelector effectSelector, FireworkShow show, Choreographer choreographer, FrontsEditorHost frontsEditorHost)
    {
        this.changeEffectCommand = new ChangeEffectCommand(editorHost, effectSelector);
        this.editCommand = new ChoreographyEditCommand(effectSelector);
        // The hub passes itself here before viewContext, seekCommand, pasteBinder, deleteCommand
        // and editFireworkCommand are assigned, so those fields are still null at this point.
        this.cueCommand = new CueExecuteCommand(choreographer, show.GetEffectLibrary(), show.thumbnailCache, this, frontsEditorHost);
        this.viewContext = new ViewContext(sequencer, show);
        this.seekCommand = new FloatCommandAdapter(show);
        // The binder holds PasteCues as a delegate bound to this particular editorHost instance.
        this.pasteBinder = new MenuBinder(editorHost.PasteCues);
        this.deleteCommand = new DeleteSelectedCuesCommand(editorHost);
        this.editFireworkCommand = new ChoreographyExecuteHandler(editorHost, show.GetEffectLibrary());
    }

    public ChangeEffectCommand GetChangeEffectCommand()
    {
        return this.changeEffectCommand;
    }

    /// <summary>
    /// This returns the same edit command that receives layout changes and the choreography, typed
    /// by its result interface.
    /// </summary>
    public ZalraLixShared.ICommandWithResult<EffectChoice> GetCueCommandSource()
    {
        return this.editCommand;
    }

    internal void OnLayoutChanged(MainLayoutManager.LayoutChangedArgs args)
    {
        // The edit command sees the layout change before the change-effect command does.
        this.editCommand.OnLayoutChanged(args);
        this.changeEffectCommand.OnLayoutChanged(args);
    }

    public void SetChoreography(ZalraLix.Choreography choreography)
    {
        // None of the other parts are given the choreography.
        this.editCommand.SetChoreography(choreography);
    }

    /// <summary>
    /// Pushes the same cue list to every part. The change-effect command receives it twice, first
    /// through SetTargetCues and then through SetCues.
    /// </summary>
    public void Refresh(CueList cues)
    {
        // The edit command, cue command, view context and seek command get no cue list here.
        this.snapStepperToMusicCommand.SetCues(cues);
        this.selectAllCommand.SetCues(cues);
        this.reverseSequenceAction.SetCues(cues);
        this.resetMortarRotationCommand.SetCues(cues);
        this.pasteBinder.SetCues(cues);
        this.changeEffectCommand.SetTargetCues(cues);
        this.changeEffectCommand.SetCues(cues);
        this.deleteCommand.SetCues(cues);
        this.editFireworkCommand.SetCues(cues);
    }
}
