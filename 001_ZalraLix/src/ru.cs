using ZalraLix;

/// <summary>
/// Removes the selected cues from the choreography.
/// </summary>
internal sealed class ru : ChoreographyCommand
{
    private readonly EditorHost editorHost;

    public ru(EditorHost editorHost)
    {
        this.editorHost = editorHost;
    }

    public override bool CanExecute()
    {
        return this.choreography != null && this.choreography.Cues.Count > 0;
    }

    public override void Execute(Choreography chor)
    {
        editorHost.DeleteViewstateCues();
    }
}
