using ZalraLix;

/// <summary>
/// Selects all cues of the choreography.
/// </summary>
internal sealed class fu : ChoreographyCommand
{
    public fu()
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
