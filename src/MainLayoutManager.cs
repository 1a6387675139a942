/*
 * Coordinates the main window's panel layouts, extra screen windows and the forms that share one
 * render context. Activating a layout notifies registered handlers, clears the client areas,
 * disposes the non-main screen windows and has the layout build its panels again. The editor,
 * preview and video forms route every visibility change into UpdateRenderTarget, which decides
 * which view renders activeContext. Closing any screen window falls back to the effects layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.UI;
using ZalraLix.World;

internal sealed class MainLayoutManager {
	/// <summary>
	/// Changed only by compare-and-swap in the add and remove methods, so concurrent registrations
	/// do not overwrite each other.
	/// </summary>
	Action<LayoutChangedArgs> layoutChanged;
	public EffectSelector effectSource;
	public VideoRenderingForm videoForm;
	public EffectEditorForm effectEditor;
	public WorldEditorForm previewForm;
	public readonly FrontsEditorHost session;
	MainForm mainForm;
	PanelBuilderBase activeLayout;
	public FireworkShow activeContext;
	ToolStripMenuItem layoutMenu;
	readonly GeneralUISettings uiSettings;
	public readonly List<PanelBuilderBase> layouts = new List<PanelBuilderBase>();
	public readonly IList<IMainWindow> screenWindows = new List<IMainWindow>();

	public MainLayoutManager(MainForm mainForm, FrontsEditorHost session, GeneralUISettings uiSettings) {
		this.uiSettings = uiSettings;
		this.session = session;
		this.mainForm = mainForm;
		layouts.Add(EffectsPanelLayout.Instance);
	}

	/// <summary>
	/// Combines the handler with the value last read and stores the result only if the field still
	/// holds that value; otherwise it retries with the newer value.
	/// </summary>
	public void AddLayoutChangedHandler(Action<LayoutChangedArgs> handler) {
		Action<LayoutChangedArgs> current = layoutChanged;
		Action<LayoutChangedArgs> previous;
		do {
			previous = current;
			var combined = (Action<LayoutChangedArgs>)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref layoutChanged, combined, previous);
		} while (current != previous);
	}

	public void RemoveLayoutChangedHandler(Action<LayoutChangedArgs> handler) {
		Action<LayoutChangedArgs> current = layoutChanged;
		Action<LayoutChangedArgs> previous;
		do {
			previous = current;
			var reduced = (Action<LayoutChangedArgs>)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref layoutChanged, reduced, previous);
		} while (current != previous);
	}

	void ActivateLayout(PanelBuilderBase layout) {
		// Returns early, with nothing rebuilt, when Utility.TypeEquals treats the layout as equal
		// to the active one.
		if (Utility.TypeEquals(layout, activeLayout))
			return;

		if (layoutMenu != null) {
			// The menu changes only if an item is tagged with this layout; all items are then
			// unchecked and that one is checked.
			foreach (object entry in layoutMenu.DropDownItems) {
				var menuItem = entry as ToolStripMenuItem;
				if (menuItem != null && menuItem.Tag == layout) {
					layoutMenu.SetAllItemsCheckedState(CheckState.Unchecked);
					menuItem.Checked = true;
					break;
				}
			}
		}

		activeLayout = layout;
		// Listeners hear of the new layout's panel mode before the old panels are cleared.
		layoutChanged.Fire(new LayoutChangedArgs(layout.GetPanelMode(), session));
		// Layout is suspended while the client areas are cleared, the screen windows disposed and
		// the new panels built; the shortcut bindings are updated only afterwards, once the new
		// panels exist.
		mainForm.SuspendLayout();
		ClearClientAreas();
		DisposeScreenWindows();
		activeLayout.BuildPanels(new PanelBuilderBase.PanelBuildArgs(session, mainForm, this));
		mainForm.ResumeLayout();
		session.ShortcutDispatcher.UpdateBindings();
	}

	void DisposeScreenWindows() {
		// The main form may be in the list but is never disposed here; the list is emptied either
		// way.
		foreach (IMainWindow window in screenWindows.Where(w => (object)w != mainForm)) {
			window.Dispose();
		}
		screenWindows.Clear();
	}

	public MultiscreenSettings.ModeEnum GetMultiscreenMode() {
		return GlobalSettings.CurrentUserSettings.Multiscreen.Mode;
	}

	public void SetMultiscreenMode(MultiscreenSettings.ModeEnum mode) {
		GlobalSettings.CurrentUserSettings.Multiscreen.Mode = mode;
	}

	public void RestoreActiveLayout() {
		// An unknown or missing saved name falls back to the effects layout; unlike SelectLayout,
		// this does not write the name back.
		PanelBuilderBase layout = layouts.FirstOrDefault(l => l.InternalName == uiSettings.ActiveLayoutInternalName);
		if (layout == null) {
			layout = EffectsPanelLayout.Instance;
		}
		ActivateLayout(layout);
	}

	internal void SelectDefaultLayout() {
		ActivateLayout(EffectsPanelLayout.Instance);
	}

	void ClearClientAreas() {
		foreach (IMainWindow window in screenWindows) {
			window.ClearClientArea();
		}
		mainForm.ClearClientArea();
	}

	public void ShowPreview() {
		ShowPreviewForm(activeContext, null);
	}

	public void ShowPreviewForm(FireworkShow show, FWWorld world) {
		previewForm = new WorldEditorForm(show);
		previewForm.VisibleChanged += OnPreviewVisibleChanged;
		if (world != null) {
			previewForm.SetWorld(world);
		}
		previewForm.Show();
		previewForm.OnIdle();
	}

	internal void ShowVideoRendering() {
		if (videoForm == null) {
			videoForm = new VideoRenderingForm();
			videoForm.VisibleChanged += OnVideoFormVisibleChanged;
		}
		videoForm.FormClosed += (sender, e) => {
			if (videoForm != null) {
				videoForm.Visible = false;
			}
			videoForm = null;
		};
		videoForm.Show();
	}

	/// <summary>
	/// Pauses the show first. The editor is created once and reused, so readOnly and size take
	/// effect only on the first call. With no effect it opens modally after preparing a new effect;
	/// otherwise it is shown if the effect loads and hidden if not.
	/// </summary>
	public OpenEffectEditorReturns OpenEffectEditor(FireworkShow show, EffectIdentifier effect, bool readOnly, Size size) {
		show.Pause();
		if (effectEditor == null) {
			effectEditor = new EffectEditorForm(show, effectSource, readOnly, size);
			effectEditor.VisibleChanged += OnEffectEditorVisibleChanged;
		}

		if (effect == null) {
			if (effectEditor.PrepareNewEffect()) {
				effectEditor.ShowDialog();
			}
		} else if (effectEditor.LoadEffect(effect)) {
			effectEditor.Show();
		} else {
			effectEditor.Hide();
		}

		var result = new OpenEffectEditorReturns();
		result.LastOpenedEffectReturn = effectEditor.GetLastOpenedEffect();
		return result;
	}

	/// <summary>
	/// The first visible form in the order editor, preview, video takes the render target. When
	/// none is visible, the main view gets the target back, with a reset environment and
	/// click-through enabled. Nothing is left to give the target to once the main window is
	/// disposed, as when the program exits with the editor open.
	/// </summary>
	void UpdateRenderTarget() {
		if (mainForm.IsDisposed) {
			return;
		}
		// The show is paused before the render target is switched; a visible video form leaves the
		// current target as it is and only turns off click-through.
		activeContext.Pause();
		if (effectEditor != null && effectEditor.Visible) {
			activeContext.Initialize(effectEditor.GetRenderView(), new EffectEditorCameraTarget(effectEditor));
			mainForm.SetClickThrough(false);
		} else if (previewForm != null && previewForm.Visible) {
			activeContext.Initialize(previewForm.RenderView, new ChannelDefaultsCue());
			mainForm.SetClickThrough(false);
		} else if (videoForm != null && videoForm.Visible) {
			mainForm.SetClickThrough(false);
		} else {
			mainForm.SetClickThrough(true);
			session.ShortcutDispatcher.GetCurrentWorld().Environment.Reset();
			activeContext.SetEnvironment(session.ShortcutDispatcher.GetCurrentWorld().Environment);
			activeContext.Initialize(session.Renderer, new MainViewCameraTarget());
		}

		// A hidden preview form is disposed, so the next ShowPreviewForm creates a new one.
		if (previewForm != null && !previewForm.Visible) {
			previewForm.Dispose();
			previewForm = null;
		}
	}

	internal IMainWindow CreateScreenWindow(string title) {
		var screenForm = new ScreenForm(title);
		screenForm.FormClosed += OnScreenWindowClosed;
		screenForm.SetKeyHandler(e => OnScreenWindowKeyDown(screenForm, e));
		screenForm.SetMainForm(mainForm);
		screenWindows.Add(screenForm);

		// Uses the first screen other than the main form's, or the same screen when only one
		// exists, and maximizes the window there.
		Screen currentScreen = Screen.FromControl(mainForm);
		Screen targetScreen;
		if (Screen.AllScreens.Length > 1) {
			targetScreen = Screen.AllScreens.FirstOrDefault(s => !s.Equals(currentScreen));
		} else {
			targetScreen = currentScreen;
		}

		screenForm.Location = targetScreen.Bounds.Location;
		screenForm.StartPosition = FormStartPosition.Manual;
		screenForm.WindowState = FormWindowState.Maximized;
		return screenForm;
	}

	void OnScreenWindowKeyDown(Form form, KeyEventArgs e) {
		session.HandleKeyDown(e, form);
	}

	/// <summary>
	/// Closing any screen window switches back to the effects layout and saves that choice.
	/// </summary>
	void OnScreenWindowClosed(object sender, FormClosedEventArgs e) {
		SelectLayout(EffectsPanelLayout.Instance);
	}

	/// <summary>
	/// Also stores the layout's name, so RestoreActiveLayout brings it back later.
	/// </summary>
	void SelectLayout(PanelBuilderBase layout) {
		ActivateLayout(layout);
		uiSettings.ActiveLayoutInternalName = layout.InternalName;
	}

	internal void RemoveScreenWindow(IMainWindow window) {
		screenWindows.Remove(window);
		window.Dispose();
	}

	internal void BuildLayoutMenu(ToolStripMenuItem menu) {
		layoutMenu = menu;
		// With fewer than two layouts the menu is hidden; the constructor adds only one, so it
		// stays hidden unless more are added to layouts.
		if (layouts.Count < 2) {
			menu.Visible = false;
			return;
		}
		layouts.ForEach(layout => AddLayoutMenuItem(menu, layout));
	}

	void AddLayoutMenuItem(ToolStripMenuItem menu, PanelBuilderBase layout) {
		var item = new ToolStripMenuItem(layout.DisplayName);
		item.Tag = layout;
		item.Click += (sender, e) => {
			SelectLayout(layout);
			menu.SetAllItemsCheckedState(CheckState.Unchecked);
			item.Checked = true;
		};
		// Needs activeLayout to be set, so BuildLayoutMenu must run after a layout has been
		// activated.
		if (layout.GetType() == activeLayout.GetType()) {
			item.Checked = true;
		}
		menu.DropDownItems.Add(item);
	}

	void OnPreviewVisibleChanged(object sender, EventArgs e) {
		UpdateRenderTarget();
	}

	void OnVideoFormVisibleChanged(object sender, EventArgs e) {
		UpdateRenderTarget();
	}

	void OnEffectEditorVisibleChanged(object sender, EventArgs e) {
		UpdateRenderTarget();
		// Once the editor is hidden, the current world, if there is one, is redrawn.
		if (!effectEditor.Visible && session.ShortcutDispatcher.GetCurrentWorld() != null) {
			session.ShortcutDispatcher.GetCurrentWorld().Redraw();
		}
	}

	/// <summary>
	/// Carries the new layout's panel mode and the session to layout-changed handlers.
	/// </summary>
	public sealed class LayoutChangedArgs {
		public readonly PopupMode Layout;
		public readonly FrontsEditorHost Session;

		public LayoutChangedArgs(PopupMode layout, FrontsEditorHost session) {
			Layout = layout;
			Session = session;
		}
	}
}
