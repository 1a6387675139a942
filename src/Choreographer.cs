using System.Linq;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.UI;
using ZalraLix.UI.GenericUI;
using ZalraLixShared.GenericUI;

/// <summary>
/// The pane beside the 3D view, placed as the older Sidebar placed its editors: the selected
/// cue on one tab (CueEditor for the kinds it edits, the generic editor for the others, and
/// under either the cue's firing addresses), the fronts of the show with the firing modules and
/// the selected cue's front on the other. While the fronts tab is shown, new cues go to the
/// selected front and the 3D view highlights the fronts. A camera move is edited with CueEditor's
/// camera editor: CameraMoveEditor2 binds its cameras by names this build hides (see README), and
/// its handlers on the show would then fail while camera moves are added or removed.
/// </summary>
internal sealed class Choreographer : UserControl
{
    public readonly FrontsEditor FrontsEditor;

    private readonly CameraTarget cameraTarget;

    private readonly TabControl tabs;

    private readonly TabPage cueTab;

    private readonly TabPage frontsTab;

    private readonly CueEditor kindEditor = new CueEditor { AutoSize = false };

    private readonly FiringSystemModuleListEditor modulesEditor = new FiringSystemModuleListEditor { Dock = DockStyle.Bottom, Height = 150 };

    private readonly FrontSelector frontSelector = new FrontSelector { Dock = DockStyle.Bottom };

    private AnythingEditor cueEditor;

    private AnythingEditor addressEditor;

    private Choreography choreography;

    private Cue shownCue;

    private bool mouseOverFronts;

    public Choreographer(CameraTarget cameraTarget)
    {
        this.cameraTarget = cameraTarget;

        FrontsEditor = new FrontsEditor();
        FrontsEditor.Dock = DockStyle.Fill;
        FrontsEditor.MouseEnter += delegate { mouseOverFronts = true; };
        FrontsEditor.MouseLeave += delegate { mouseOverFronts = false; };

        // The cue editor takes the tab's width less its scroll bar, so that its editors, anchored to
        // both sides, fit the pane, and the height the stepper's view needs below the front choice
        // (the designer's 260 gave it 211 of 342). Under Mono a hidden control keeps its size when
        // its parent is resized, so the hidden editors are shown while it is sized.
        var hidden = kindEditor.Controls.Cast<Control>().Where(c => !c.Visible).ToList();
        hidden.ForEach(c => c.Visible = true);
        kindEditor.Size = new System.Drawing.Size(256, 391);
        hidden.ForEach(c => c.Visible = false);
        cueTab = new TabPage(L.Loc("Cue")) { AutoScroll = true };
        cueTab.Controls.Add(kindEditor);
        frontsTab = new TabPage(L.Loc("Fronts"));
        frontsTab.Controls.Add(FrontsEditor);
        frontsTab.Controls.Add(frontSelector);
        frontsTab.Controls.Add(modulesEditor);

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
        this.choreography = choreography;
        Reset();
        FrontsEditor.OnChoreographyChanged(choreography);
        // A module's editor offers the show's fronts to connect it to.
        modulesEditor.ChangeBindingTo(choreography, "Modules", new MyPropertyBag { { "AllFronts", choreography.Fronts } });
        // Shows whose specification forbids editing fronts keep the tab, disabled.
        frontsTab.Enabled = choreography.Spec.AllowFrontEditor;
        if (!frontsTab.Enabled && tabs.SelectedTab == frontsTab)
        {
            tabs.SelectedTab = cueTab;
        }
    }

    /// <summary>
    /// Empties the cue tab (CueEditor asks for a cue) and the front choice.
    /// </summary>
    public void Reset()
    {
        shownCue = null;
        foreach (AnythingEditor editor in new[] { cueEditor, addressEditor })
        {
            if (editor != null)
            {
                cueTab.Controls.Remove(editor);
                editor.Dispose();
            }
        }
        cueEditor = addressEditor = null;
        kindEditor.ChangeBindingTo(null, choreography);
        kindEditor.Visible = true;
        frontSelector.Bind(null, choreography == null ? null : choreography.Fronts);
        frontSelector.Enabled = false;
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
        if (kindEditor.CanEdit(cue))
        {
            kindEditor.ChangeBindingTo(cue, choreography);
        }
        else
        {
            kindEditor.Visible = false;
            cueEditor = new AnythingEditor();
            cueEditor.Size = kindEditor.Size;
            cueEditor.ChangeBindingTo(cue, "cue_editor");
            cueTab.Controls.Add(cueEditor);
        }
        // The addresses: the channel of a cue, those of a sequence's shots; the editors find the
        // show's firing modules under the cue key of the bag, and the way its firing system writes
        // an address under the converter key.
        var bag = new MyPropertyBag();
        bag[GenericEditor.propertyBagKeyData_Cue] = choreography;
        bag[GenericEditor.propertyBagKeyConverter] = ModuleBase.CreateByName(choreography.ExportSettings.ConstraintsPreset).CreateChannelConverter();
        addressEditor = new AnythingEditor(cue, cue is AutoSequence ? "export_as" : "export", true, bag);
        addressEditor.Location = new System.Drawing.Point(0, kindEditor.Bottom);
        addressEditor.Width = kindEditor.Width;
        cueTab.Controls.Add(addressEditor);

        var frontElement = cue as IFrontElement;
        frontSelector.Bind(frontElement, choreography.Fronts);
        frontSelector.Enabled = frontElement != null;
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
