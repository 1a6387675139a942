using ZalraLix;

/// <summary>
/// Tells a menu binding which choreography its command works on: the one the editor holds at
/// the time of the click.
/// </summary>
internal sealed class CommandMenuOptions
{
    private readonly EditorHost editorHost;

    public CommandMenuOptions(EditorHost editorHost)
    {
        this.editorHost = editorHost;
    }

    public Choreography GetChoreography()
    {
        return editorHost.GetChoreography();
    }
}
