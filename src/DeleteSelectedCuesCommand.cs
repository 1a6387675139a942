using ZalraLix;

/// <summary>
/// Removes the selected cues from the choreography.
/// </summary>
internal sealed class DeleteSelectedCuesCommand : ChoreographyCommand
{
    private readonly EditorHost editorHost;

    public DeleteSelectedCuesCommand(EditorHost editorHost)
    {
        this.editorHost = editorHost;
    }

    /// <summary>
    /// Enabled only while the inherited selection holds at least one cue.
    /// </summary>
    public override bool CanExecute()
    {
        return this.selection != null && this.selection.Cues.Count > 0;
    }

    /// <summary>
    /// chor is ignored; the deletion goes through the editor host.
    /// </summary>
    public override void Execute(Choreography chor)
    {
        editorHost.DeleteViewstateCues();
    }
}
