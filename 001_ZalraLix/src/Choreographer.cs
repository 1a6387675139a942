using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.UI;

/// <summary>
/// The pane beside the 3D view: the properties of the selected cue on one tab, the fronts of
/// the show on the other. While the fronts tab is shown, new cues go to the selected front and
/// the 3D view highlights the fronts.
/// </summary>
internal sealed class Choreographer : UserControl
{
    public readonly FrontsEditor FrontsEditor;

    private readonly CameraTarget cameraTarget;

    private readonly TabControl tabs;

    private readonly TabPage cueTab;

    private readonly TabPage frontsTab;

    private AnythingEditor cueEditor;

    private Cue shownCue;

    private bool mouseOverFronts;

    public Choreographer(CameraTarget cameraTarget)
    {
        this.cameraTarget = cameraTarget;

        FrontsEditor = new FrontsEditor();
        FrontsEditor.Dock = DockStyle.Fill;
        FrontsEditor.MouseEnter += delegate { mouseOverFronts = true; };
        FrontsEditor.MouseLeave += delegate { mouseOverFronts = false; };

        cueTab = new TabPage(L.Loc("Cue"));
        frontsTab = new TabPage(L.Loc("Fronts"));
        frontsTab.Controls.Add(FrontsEditor);

        tabs = new TabControl();
        tabs.Dock = DockStyle.Fill;
        tabs.TabPages.Add(cueTab);
        tabs.TabPages.Add(frontsTab);
        Controls.Add(tabs);
    }

    /// <summary>
    /// True while the fronts tab is the one shown; false once the window is closed.
    /// </summary>
    public bool IsActive()
    {
        return !IsDisposed && Visible && frontsTab.Enabled && tabs.SelectedTab == frontsTab;
    }

    /// <summary>
    /// True while the mouse is over the fronts list, so the 3D view shows the front names.
    /// </summary>
    public bool IsHighlighting()
    {
        return IsActive() && mouseOverFronts;
    }

    public Front GetSelectedFront()
    {
        return FrontsEditor.SelectedFront;
    }

    public void OnChoreographyLoaded(Choreography choreography)
    {
        Reset();
        FrontsEditor.OnChoreographyChanged(choreography);
        // Shows whose specification forbids editing fronts keep the tab, disabled.
        frontsTab.Enabled = choreography.Spec.AllowFrontEditor;
        if (!frontsTab.Enabled && tabs.SelectedTab == frontsTab)
        {
            tabs.SelectedTab = cueTab;
        }
    }

    /// <summary>
    /// Empties the cue tab.
    /// </summary>
    public void Reset()
    {
        shownCue = null;
        if (cueEditor != null)
        {
            cueTab.Controls.Remove(cueEditor);
            cueEditor.Dispose();
            cueEditor = null;
        }
    }

    /// <summary>
    /// Shows the properties of the cue, or nothing for null. The same cue is not rebuilt.
    /// </summary>
    public void ShowViewstate(Cue cue, FireworkEffectLibrary library, LazyThumbnailCache thumbnails, ChoreographyHub hub, CameraTarget target)
    {
        if (cue == shownCue && cue != null)
        {
            return;
        }
        Reset();
        if (cue == null)
        {
            return;
        }
        shownCue = cue;
        cueEditor = new AnythingEditor();
        cueEditor.Dock = DockStyle.Fill;
        cueEditor.ChangeBindingTo(cue, "cue_editor");
        cueTab.Controls.Add(cueEditor);
    }

    /// <summary>
    /// Opens the cue on the cue tab.
    /// </summary>
    public void ExecuteCue(Cue cue, FireworkEffectLibrary library, LazyThumbnailCache thumbnails, ChoreographyHub hub, CameraTarget target)
    {
        ShowViewstate(cue, library, thumbnails, hub, target);
        tabs.SelectedTab = cueTab;
    }
}
