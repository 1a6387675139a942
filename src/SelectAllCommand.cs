using ZalraLix;

/// <summary>
/// Selects all cues of the choreography.
/// </summary>
internal sealed class SelectAllCommand : ChoreographyCommand
{
    public SelectAllCommand()
    {
    }

    public override bool CanExecute()
    {
        return true;
    }

    public override void Execute(Choreography chor)
    {
        chor.ChViewstate.Selection.SetCues(chor.Items);
    }
}
