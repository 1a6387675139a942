/*
 * Runs a cue through the choreographer together with the effect library, thumbnail cache and hub.
 * If the cue is already active, the choreographer is reset first and then executes it again.
 */
using ZalraLix.Effects;
using ZalraLixShared;

sealed class CueExecuteCommand : ICommand<ZalraLix.Cue>
{
    Choreographer choreographer;
    FireworkEffectLibrary effectLibrary;
    LazyThumbnailCache thumbnailCache;
    ChoreographyHub hub;
    FrontsEditorHost editorHost;

    public CueExecuteCommand(Choreographer choreographer, FireworkEffectLibrary effectLibrary,
        LazyThumbnailCache thumbnailCache, ChoreographyHub hub, FrontsEditorHost editorHost)
    {
        this.choreographer = choreographer;
        this.effectLibrary = effectLibrary;
        this.thumbnailCache = thumbnailCache;
        this.hub = hub;
        this.editorHost = editorHost;
    }

    public void Execute(ZalraLix.Cue cue)
    {
        if (CueQueries.IsActive(cue))
        {
            choreographer.Reset();
        }
        // The document is read from the editor host on each execution, not captured when the
        // command is built.
        choreographer.ExecuteCue(cue, effectLibrary, thumbnailCache, hub, editorHost.Document);
    }
}
