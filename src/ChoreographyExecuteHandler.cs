/*
 * Command that opens the editor for the selected firework, enabled only when selection.Single() is
 * a cue carrying a firework.
 */
using ZalraLix;
using ZalraLix.Choreography_Data_Model;

internal sealed class ChoreographyExecuteHandler : ChoreographyCommand {
    private EditorHost editorHost;
    private FireworkEffectLibrary library;

    public ChoreographyExecuteHandler(EditorHost editorHost, FireworkEffectLibrary library) {
        this.editorHost = editorHost;
        this.library = library;
    }

    public override void Execute(Choreography target) {
        // The target argument is not used; the editor host works on its own selection.
        editorHost.EditSelectedFirework(library);
    }

    public override bool CanExecute() {
        return selection.Single() is ICueWithFirework;
    }
}
