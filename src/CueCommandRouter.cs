using ZalraLixShared;

/// <summary>
/// Connects the effect dialog of the show editor with the renderer: a cue requested by the
/// editor gets its effect from the dialog, and the choice is fired once in the 3D view.
/// </summary>
internal sealed class CueCommandRouter
{
    private RendererCommandBridge target;

    private ICommandWithResult<EffectChoice> source;

    public CueCommandRouter()
    {
    }

    public void Connect(RendererCommandBridge target, ICommandWithResult<EffectChoice> source)
    {
        this.target = target;
        this.source = source;
    }

    /// <summary>
    /// Asks for an effect; null when the dialog is cancelled or nothing is connected.
    /// </summary>
    public EffectChoice RequestEffect()
    {
        if (source == null)
        {
            return null;
        }
        EffectChoice choice = source.Execute();
        if (choice != null && target != null)
        {
            target.Preview(choice);
        }
        return choice;
    }
}
