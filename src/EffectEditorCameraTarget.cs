using System.Collections.Generic;

/// <summary>
/// Processing flags for the effect editor's preview: the effect being edited gets its height and
/// width labels.
/// </summary>
internal sealed class EffectEditorCameraTarget : ProcessingFlags
{
    private readonly ZalraLix.UI.EffectEditorForm editor;

    public EffectEditorCameraTarget(ZalraLix.UI.EffectEditorForm editor)
    {
        this.editor = editor;
    }

    /// <summary>
    /// The label shows the effect that is open when the renderer is built for the editor.
    /// </summary>
    internal override IEnumerable<LabelBase> GetPasses(RenderContext context)
    {
        FireworkLabel label = new FireworkLabel(context);
        label.SetEffect(editor.PreviewControl.Effect);
        return new LabelBase[] { label };
    }
}
