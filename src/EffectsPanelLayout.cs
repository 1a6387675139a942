/*
 * Builds the fronts editor window as a top/bottom split. The fixed lower panel holds the shortcut
 * dispatcher. The upper panel holds a side-by-side split of the renderer and the fronts pane. A
 * single shared instance is exposed through Instance.
 */
using System.Windows.Forms;

/// <summary>
/// Lays out the fronts editor: menu, renderer and fronts pane above, shortcut bar below
/// </summary>
internal sealed class EffectsPanelLayout : PanelBuilderBase
{
    private EffectsPanelLayout() : base(ResourceStrings.DecodeString(-412345435)) {
    }

    public static readonly EffectsPanelLayout Instance = new EffectsPanelLayout();

    public override void BuildLayout(PanelBuilderBase.PanelBuildArgs args) {
        FrontsEditorHost host = args.Host;
        PanelBuilderBase.AttachMenu(host.MenuBar, args.Target);
        SplitContainer outer = CreateSplitContainer(Orientation.Horizontal, true, FixedPanel.Panel2, args.Host.ShortcutDispatcher.GetPreferredHeight());
        UiHelpers.AddToClientArea(args.Target, outer);
        PanelBuilderBase.DockInto(host.ShortcutDispatcher, outer.Panel2, true);
        // Panel2 is fixed, so on resize the fronts pane keeps its size and the renderer in Panel1
        // takes up the change.
        SplitContainer inner = CreateSplitContainer(Orientation.Vertical, true, FixedPanel.Panel2, 280);
        PanelBuilderBase.DockInto(host.Renderer, inner.Panel1, true);
        PanelBuilderBase.DockInto(host.FrontsPane, inner.Panel2, true);
        outer.Panel1.Controls.Add(inner);
    }

    public override PopupMode GetPanelMode() {
        return PopupMode.Popup;
    }
}
