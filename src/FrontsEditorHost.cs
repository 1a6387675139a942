/*
 * Holds the parts of an embedded editor: the menu bar, the document, a Choreographer pane built
 * for that document, a shortcut dispatcher, a rendering control and an effects panel that is
 * created when first needed. HandleKeyDown sends keys to a matching menu item and then to the
 * dispatcher.
 */
using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.UI;
using System.Windows.Forms;

internal sealed class FrontsEditorHost
{
    public FrontsEditorHost(MenuStrip mstip, FireworkEffectLibrary sound, LazyThumbnailCache lazyThumbnailCache, CameraTarget cameraTarget)
    {
        this.MenuBar = mstip;
        this.Document = cameraTarget;
        this.FrontsPane = new Choreographer(cameraTarget);
        this.ShortcutDispatcher = new EditorHost();
        this.Renderer = new RenderingControl();
        this.effectLibrary = sound;
        this.thumbnailCache = lazyThumbnailCache;
    }

    public FrontsEditor GetFrontsEditor()
    {
        return this.FrontsPane.FrontsEditor;
    }

    public void HandleKeyDown(KeyEventArgs e, Form embeddingForm)
    {
        Keys keyData = e.KeyData;
        // This menu is searched for the shortcut, and the matching item clicked, only when the
        // embedding form's main menu is a different strip.
        if (embeddingForm.MainMenuStrip != this.MenuBar)
        {
            ToolStripMenuItem toolStripMenuItem = ControlHelpers.FindMenuItemForShortcut(this.MenuBar, keyData);
            if (toolStripMenuItem != null)
            {
                toolStripMenuItem.PerformClick();
            }
        }
        // The dispatcher gets the key in every case, even after a menu item was clicked, together
        // with the form's active control.
        this.ShortcutDispatcher.ProcessKey(embeddingForm, e, ControlHelpers.GetActiveControl(embeddingForm));
    }

    public EffectsPanelPresenter GetSequencer()
    {
        // The presenter is created on the first call and the same one is returned afterwards.
        if (this.effectsPanel != null)
        {
            return this.effectsPanel;
        }
        return this.effectsPanel = new EffectsPanelPresenter(new EffectListView(), this.effectLibrary, this.thumbnailCache);
    }

    public readonly Choreographer FrontsPane;

    public readonly EditorHost ShortcutDispatcher;

    public readonly RenderingControl Renderer;

    public readonly MenuStrip MenuBar;

    public readonly CameraTarget Document;

    private IEffectLibrary effectLibrary;

    private LazyThumbnailCache thumbnailCache;

    private EffectsPanelPresenter effectsPanel;
}
