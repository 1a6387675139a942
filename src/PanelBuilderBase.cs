using System;
using System.Windows.Forms;

using ZalraLix;

/// <summary>
/// A layout of the main window: which panels of the editor go where. The layout manager lists
/// the layouts, keeps the chosen one by its internal name and shows the display name in the
/// layout menu.
/// </summary>
internal abstract class PanelBuilderBase {
	readonly string internalName;

	protected PanelBuilderBase(string internalName) {
		this.internalName = internalName;
	}

	public string InternalName {
		get { return internalName; }
	}

	public string DisplayName {
		get { return L.Loc(internalName); }
	}

	/// <summary>
	/// Whether the layout keeps to the main window or opens windows on other screens.
	/// </summary>
	public abstract PopupMode GetPanelMode();

	public abstract void BuildLayout(PanelBuildArgs args);

	/// <summary>
	/// Places the panels; the caller has emptied the windows before.
	/// </summary>
	public void BuildPanels(PanelBuildArgs args) {
		BuildLayout(args);
	}

	public static void AttachMenu(MenuStrip menu, IMainWindow target) {
		target.SetMainMenu(menu);
	}

	/// <summary>
	/// Moves the control into the panel, filling it when fill is set.
	/// </summary>
	public static void DockInto(Control control, Control panel, bool fill) {
		if (fill)
			control.Dock = DockStyle.Fill;
		panel.Controls.Add(control);
	}

	/// <summary>
	/// A split container that fills its parent. The fixed panel starts at the given size (height
	/// for a horizontal split, width for a vertical one) and keeps it when the container is
	/// resized; with splitterFixed the user cannot move the splitter.
	/// </summary>
	protected static SplitContainer CreateSplitContainer(Orientation orientation, bool splitterFixed, FixedPanel fixedPanel, int fixedPanelSize) {
		var container = new SplitContainer();
		container.Dock = DockStyle.Fill;
		container.Orientation = orientation;
		container.FixedPanel = fixedPanel;
		container.IsSplitterFixed = splitterFixed;
		// The container is made large enough for the fixed size first, so the splitter can be
		// placed before the container is docked and sized by its parent.
		int extent = 2 * fixedPanelSize + container.SplitterWidth;
		container.Size = new System.Drawing.Size(Math.Max(container.Width, extent), Math.Max(container.Height, extent));
		int total = orientation == Orientation.Horizontal ? container.Height : container.Width;
		container.SplitterDistance = fixedPanel == FixedPanel.Panel1 ? fixedPanelSize : total - fixedPanelSize - container.SplitterWidth;
		return container;
	}

	public sealed class PanelBuildArgs {
		public readonly FrontsEditorHost Host;
		public readonly IMainWindow Target;
		public readonly MainLayoutManager LayoutManager;

		public PanelBuildArgs(FrontsEditorHost host, IMainWindow target, MainLayoutManager layoutManager) {
			Host = host;
			Target = target;
			LayoutManager = layoutManager;
		}
	}
}
