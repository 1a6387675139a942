/*
 * Hosts the timeline editing surface. TimelineEditor connects a TimelinePanel, zoom trackbar, seek
 * button and preview button to one Choreography, shows each of its cues as a ResizableCueControl
 * panel and shows its selection as panel highlighting. BindChoreography must run before most other
 * methods, since they read the choreography through the panel; it subscribes to item, selection
 * and property events, limits firework quantities before cues are added, and restores the stored
 * zoom and scroll. Mouse events from the content panel and the cue panels all end in
 * OnContentMouseDown, OnContentMouseMove and TimelinePanel_MouseUp, which drive single, toggle and
 * frame selection. CueGrouperBase separately sorts light sources into LightGroups, using a
 * position and a group lookup that subclasses supply.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.Contracts;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.UI;
using ZalraLix.UI.Export;
using System.Diagnostics.CodeAnalysis;
using ZalraLixShared;
using ZalraLixShared.GenericUI;
using ZalraLixShared.UI;
using SlimDX;
using Bridge = System.Linq.Bridge;
using System.ComponentModel;

internal sealed class TimelineEditor : UserControl {
	private EditorHost editorHost;
	public TimelinePanel timelinePanel;
	private ToolTip toolTip1;
	private IContainer components;

	/// <summary>
	/// Initial zoom, handed to the trackbar in the constructor; after that the current zoom lives
	/// in the trackbar and timelinePanel, not in this field.
	/// </summary>
	int pixelsPerSecond = 60; // needs to be positive at all times!
	/// <summary>
	/// Combined with IsPlaying in UpdatePlaybackPosition to decide whether the panel follows the
	/// playback position.
	/// </summary>
	bool followTimerIsActive = true;

	/// <summary>
	/// Copy buffer filled by SaveCueSnapshot; PasteCues makes fresh copies from it on every paste,
	/// so one snapshot can be pasted many times.
	/// </summary>
	IList<Cue> lastSelection = new List<Cue>();

	System.Windows.Forms.ContextMenuStrip contextMenu_CueCollection = new ContextMenuStrip();
	/// <summary>
	/// Right-click point in content-panel client coordinates, used by PasteCues when a paste comes
	/// from the context menu.
	/// </summary>
	Point mousePositionForContextMenu = Point.Empty;
	/// <summary>
	/// Makes the menu binding in BindChoreography happen only once, however many choreographies are
	/// bound later.
	/// </summary>
	bool firstTimeTimeline = true;

	private ZalraLix.UI.ZoomTrackbar zoomTrackbar;
	private ClickCommandButton commandButton;
	public ToggleImageButton previewButton;
	Action mouseEnterHandlers;
	MouseEventHandler mouseMoveHandlers;
	Action contextRequestedHandlers;
	private Label lblCurrentTimePos;
	ICommand<float> onMove;
	private ToolStripMenuItem selectUnusedShells;

	/// <summary>
	/// Set when a mouse-down has already changed the selection (toggle or replace), so the
	/// following OnCueMouseUp does not collapse the selection to the clicked cue.
	/// </summary>
	private bool selectionIsRunning;
	private Size selectionFrameSize;
	private SelectionHelper selectionHelper;
	private Point selectionOrigin;

	/// <summary>
	/// While this latch is not free, OnSelectionChanged leaves the panel highlights unchanged.
	/// </summary>
	private readonly Latch flushAlreadyExecutingFlag = new Latch();

	public TimelineEditor() {
		InitializeComponent();

		timelinePanel.ContentPanel.MouseEnter += delegate {
			if (mouseEnterHandlers != null) {
				mouseEnterHandlers();
			}
		};

		MouseWheel += TimelinePanel_MouseWheel;
		timelinePanel.MouseWheel += TimelinePanel_MouseWheel;

		timelinePanel.Seek += TimelinePanel_Seek;
		zoomTrackbar.Value = pixelsPerSecond;
		// Called by hand before subscribing, so the panel scale matches the initial trackbar value
		// without waiting for a change event.
		zoomTrackbar_ValueChanged(this, EventArgs.Empty);
		zoomTrackbar.ValueChanged += zoomTrackbar_ValueChanged;

		timelinePanel.ContentPanel.MouseDown += new MouseEventHandler(OnContentMouseDown);
		timelinePanel.ContentPanel.MouseMove += new MouseEventHandler(OnContentMouseMove);
		timelinePanel.ContentPanel.MouseUp += new MouseEventHandler(TimelinePanel_MouseUp);

		this.selectUnusedShells = new ToolStripMenuItem(L.Loc(ResourceStrings.DecodeString(-412346107)), MainForm.windowIcon);
		this.contextMenu_CueCollection.Items.Add(selectUnusedShells);

		timelinePanel.ContentPanel.MouseClick += new MouseEventHandler(this.ContentPanel_MouseClick);
	}

	public void SetEditorHost(EditorHost host) {
		this.editorHost = host;
	}

	public float GetPixelsPerSecond() {
		return timelinePanel.PixelsPerSecond;
	}

	/// <summary>
	/// Returns used minus the spec maximum for the cue's model, so a negative value means headroom:
	/// max 10 and used 7 give -3. Non-firework cues and cues without a model return -1. checked
	/// makes an overflow throw instead of wrapping.
	/// </summary>
	private int GetQuantityOverUsed(Cue sender) {
		ICueWithFirework cueWithFirework = sender as ICueWithFirework;

		if (cueWithFirework != null) {
			EffectIdentifier model = cueWithFirework.Model;
			if (model != null) {
				int max = GetChoreography().Spec.GetMaxQuantity(model);
				int used = GetChoreography().GetNrUsed(model);

				checked {
					return used - max;
				}
			}
		}
		return -1;
	}

	public void ClearSelection() {
		GetChoreography().ChViewstate.Selection.SetCue(null);
	}

	public Size GetPanelClientSize() {
		return timelinePanel.ContentPanel.ClientRectangle.Size;
	}

	public Panel GetContentPanel() {
		return timelinePanel.ContentPanel;
	}

	public void AddMouseEnterHandler(Action action) {
		mouseEnterHandlers += action;
	}
	public void RemoveMouseEnterHandler(Action action) {
		mouseEnterHandlers -= action;
	}
	public void AddMouseMoveHandler(MouseEventHandler handler) {
		mouseMoveHandlers += handler;
	}
	public void RemoveMouseMoveHandler(MouseEventHandler handler) {
		mouseMoveHandlers -= handler;
	}
	public void AddContextRequestedHandler(Action action) {
		contextRequestedHandlers += action;
	}
	public void RemoveContextRequestedHandler(Action action) {
		contextRequestedHandlers -= action;
	}

	public Choreography GetChoreography() {
		return timelinePanel.Choreography;
	}

	private void SetChoreography(Choreography value) {
		timelinePanel.Choreography = value;
	}

	private void ClearSubViews() {
		if (selectionHelper != null) {
			Utility.DisposeAndNull(ref selectionHelper);
		}
	}

	void ContentPanel_MouseClick(object sender, MouseEventArgs e) {
		if (e.Button == System.Windows.Forms.MouseButtons.Right) {
			mousePositionForContextMenu = e.Location;
			this.contextMenu_CueCollection.Show(timelinePanel.ContentPanel, e.Location);
		}
	}

	void zoomTrackbar_ValueChanged(object sender, EventArgs e) {
		// Takes the time at the left edge before rescaling and scrolls back to it, so zooming
		// keeps the leftmost visible time fixed rather than the pixel offset.
		float beforeTime = timelinePanel.AbsoluteLocationToTime(timelinePanel.VisibleRectangle.Left);
		timelinePanel.SetScale(zoomTrackbar.Value);
		timelinePanel.ScrollToTime(beforeTime);
		if (GetChoreography() != null) {
			GetChoreography().ChViewstate.ZoomTrackbarSetting = zoomTrackbar.Value;
		}
	}

	void TimelinePanel_MouseWheel(object sender, MouseEventArgs e) {
	}

	internal void BindChoreography(Choreography choreography, ViewContext viewContext, ICommand<float> seekCommand, MenuBinder menuBinder) {
		// Clears the panels and resets the trackbar maximum to 100 before the new cues create
		// their panels.
		ResetView();
		if (firstTimeTimeline) {
			firstTimeTimeline = false;
			menuBinder.Bind(selectUnusedShells, editorHost);
		}
		// Removing before adding keeps OnSelectionChanged from being registered twice if the same
		// choreography is bound again.
		choreography.ChViewstate.RemoveSelectionChangedHandler(OnSelectionChanged);
		onMove = seekCommand;
		SetChoreography(choreography);
		choreography.ChViewstate.AddSelectionChangedHandler(OnSelectionChanged);
		choreography.ItemAdded += CueCollection_ItemAdded;
		choreography.ItemRemoved += CueCollection_ItemRemoved;
		// With enforcement on, overUsed is the current excess plus what the new cue uses. Example:
		// max 10 and used 8 give -2; a sequence using 5 makes it 3. An AutoSequence with Count 6
		// and MinCount 2 shrinks to Count 3, but with MinCount 4 the add is refused. A plain
		// firework cue over the limit is refused, and every refusal shows a warning naming the
		// model.
		choreography.BeforeItemAdded += args => {
			if (GetChoreography().Spec.EnforceQuantityLimitation) {
				ICueWithFirework cueWithFirework = args.Item as ICueWithFirework;
				if (cueWithFirework != null) {
					int overUsed = GetQuantityOverUsed(args.Item);
					overUsed = checked(overUsed + args.Item.GetNrUsed(cueWithFirework.Model));
					if (overUsed > 0) {
						AutoSequence sequence = cueWithFirework as AutoSequence;
						BaseFireworkCue fireworkCue = cueWithFirework as BaseFireworkCue;
						if (sequence != null) {
							if (checked(sequence.Count - overUsed) >= sequence.MinCount) {
								sequence.Count = checked(sequence.Count - overUsed);
							} else {
								args.Allow = false;
							}
						} else if (fireworkCue != null) {
							args.Allow = false;
						}
						if (!args.Allow) {
							Dialogs.ShowWarning(L.Get(ResourceStrings.DecodeString(-412346087), string.Empty) + cueWithFirework.Model.Name, null);
						}
					}
				}
			}
		};
		choreography.OtherPropertyChanged += UpdatePlaybackPosition;
		// Cues already in the choreography raise no ItemAdded, so they go through the same handler
		// here to get their panels.
		foreach (Cue cue in choreography.Items) {
			CueCollection_ItemAdded(cue);
		}
		UpdatePlaybackPosition();
		// Restores the stored zoom, clamped to the trackbar range that CueCollection_ItemAdded may
		// just have lowered, or else stores the current value as the first setting.
		if (choreography.ChViewstate.HasZoomTrackbarSettingsStored) {
			zoomTrackbar.Value = choreography.ChViewstate.ZoomTrackbarSetting.ClampTo(zoomTrackbar.Minimum, zoomTrackbar.Maximum);
		} else {
			choreography.ChViewstate.ZoomTrackbarSetting = zoomTrackbar.Value;
		}
		// WinForms takes positive values when AutoScrollPosition is set but reports negative ones,
		// hence the stored positive X.
		GetContentPanel().AutoScrollPosition = new Point(choreography.ChViewstate.PositiveAutoScrollPositionX, 0);
		previewButton.Bind(viewContext);
		commandButton.SetCommand(seekCommand);
	}

	private IEnumerable<PageCaching_Placeholder> GetCuePanels() {
		return Bridge.Enumerable.OfType<PageCaching_Placeholder>(GetContentPanel().Controls);
	}

	private PageCaching_Placeholder FindPanel(Cue cue) {
		return Bridge.Enumerable.FirstOrDefault(GetCuePanels(), p => p.GetCue() == cue);
	}

	private void OnSelectionChanged(CueList selection) {
		if (!flushAlreadyExecutingFlag.IsFree) {
			return;
		}
		// Each panel is highlighted exactly when its cue is in the new selection.
		GetCuePanels().ForEach(p => p.SetSelected(selection.Cues.Contains(p.GetCue())));
	}

	private void UpdatePlaybackPosition() {
		lblCurrentTimePos.Text = GetChoreography().PlaybackPosition.ToString(ResourceStrings.DecodeString(-412301095)) + ResourceStrings.DecodeString(-412290124);
		// The panel follows the position only while playing and while following is on.
		timelinePanel.SetPlaybackPosition(GetChoreography().PlaybackPosition, followTimerIsActive && GetChoreography().IsPlaying);
	}

	private void ResetView() {
		if (timelinePanel != null) {
			timelinePanel.ClearCues();
		}
		ResetMaximumPixelsPerSecond();
	}

	void TimelinePanel_Seek(object sender, SeekEventArgs e) {
		if (onMove != null) {
			onMove.Execute(e.Time);
		}
	}

	void CueCollection_ItemRemoved(Cue obj) {
		timelinePanel.RemoveCue(obj);
	}

	void CueCollection_ItemAdded(Cue obj) {
		// For a cue or choreography longer than 10 s, zoom is capped so the content stays within a
		// 16-bit pixel width. Example: a 200 s cue in a 300 s choreography gives min(1000,
		// 65530/200 = 327.65) = 327.65, then min with 65535/2/300 ≈ 109.2, and the trackbar
		// maximum becomes 109.
		if (obj.Duration > 10f
			|| GetChoreography().Duration > 10f) {
			// Duration in seconds past which the current scale would exceed 65535 pixels; at 60
			// px/s, ceil(65535/60) = 1093 s.
			float howManyPixelsAreTheMaximumTheControlCanOrShouldSupportWithoutCrashing = (float)Math.Ceiling((double)(UInt16.MaxValue / GetPixelsPerSecond()));

			float highMultiplesOfTenToAvoidTooMuchShiftingComingFromRoundings = Math.Min(
				1000f, 65530f / obj.Duration);

			highMultiplesOfTenToAvoidTooMuchShiftingComingFromRoundings = (float)Math.Min(
				highMultiplesOfTenToAvoidTooMuchShiftingComingFromRoundings, (float)UInt16.MaxValue / 2 / (float)Math.Max(30f, GetChoreography().Duration));

			// The scale is set to the cap at once only when this cue alone reaches that duration.
			if (obj.Duration >= howManyPixelsAreTheMaximumTheControlCanOrShouldSupportWithoutCrashing) {
				timelinePanel.SetScale(highMultiplesOfTenToAvoidTooMuchShiftingComingFromRoundings);
			}

			SetTrackbarMaximum(highMultiplesOfTenToAvoidTooMuchShiftingComingFromRoundings);
		}

		// The new panel starts highlighted if its cue is already selected, as can happen when cues
		// are replayed during binding.
		PageCaching_Placeholder sp = new ResizableCueControl(this, obj, Bridge.Enumerable.Contains(GetChoreography().ChViewstate.Selection, obj));
		timelinePanel.AddCue(sp);

		// Moves focus into the editor unless it or one of its children already has it.
		if (!base.ContainsFocus)
			base.Focus();
	}

	private void SetTrackbarMaximum(float newMax) {
		// checked makes a maximum beyond the int range throw instead of wrapping.
		zoomTrackbar.SetMaximum(checked((int)Math.Round(newMax)));
	}

	void ResetMaximumPixelsPerSecond() {
		SetTrackbarMaximum(100);
	}

	public int GetMinimumTop(PageCaching_Placeholder panel) {
		return 0;
	}

	public int GetMaximumTop(PageCaching_Placeholder panel) {
		// ClampLocation applies the minimum of 0 first and this maximum second, so a panel taller
		// than the client area gets a negative Y.
		return timelinePanel.ClientRectangle.Bottom - panel.Height;
	}

	public Point ClampLocation(PageCaching_Placeholder panel, Point newLocation) {
		newLocation.Y = Math.Max(newLocation.Y, GetMinimumTop(panel));
		newLocation.Y = Math.Min(newLocation.Y, GetMaximumTop(panel));
		return newLocation;
	}

	Point TimelinePanel_GetRealMousePositionConsideringTheCaptureObject(object sender, MouseEventArgs e) {
		if (sender is PageCaching_Placeholder) {
			PageCaching_Placeholder asPanel = (PageCaching_Placeholder)sender;
			Point original = e.Location;

			// Cue panels report mouse positions relative to themselves; adding the panel location
			// gives content-panel coordinates, so (5,3) on a panel at (100,40) becomes (105,43).
			return new Point(
				original.X + asPanel.Location.X,
				e.Location.Y + asPanel.Location.Y
			);

		} else return e.Location;
	}

	public void OnContentMouseMove(object sender, MouseEventArgs e) {
		// External listeners see every move first, including moves passed on from cue panels.
		if (mouseMoveHandlers != null) {
			mouseMoveHandlers(sender, e);
		}

		#region Selection
		if (selectionHelper != null) {
			Control c = (Control)sender;
			// The frame size is signed: dragging left or up gives a negative width or height,
			// which GetRectangle receives on mouse-up.
			selectionFrameSize = new Size(e.Location.X - selectionOrigin.X, e.Location.Y - selectionOrigin.Y);

			selectionHelper.DrawSelectionFrame(c.PointToScreen(selectionOrigin), selectionFrameSize);
		}
		#endregion
	}

	// this HAS TO BE EXECUTED VIA MouseUp ON the panel coming from any cue control, 
	// we can not capture MouseMove and MouseUp on that same Panel reliably. Thats why we route all those back to here,...
	private void TimelinePanel_MouseUp(object sender, MouseEventArgs e) {
		#region Selection
		if (selectionHelper != null) { 
			// Each panel location is shifted by the negated AutoScrollPosition of this control.
			// Every panel that touches the frame is added to the selection without clearing
			// earlier picks.
			Rectangle r = ControlHelpers.GetRectangle(selectionOrigin, selectionFrameSize);
			foreach (PageCaching_Placeholder p in Bridge.Enumerable.ToList(GetCuePanels())) {
				Point screenPos = p.Location;
				screenPos.Offset(this.AutoScrollPosition.Multiply(-1));
				Rectangle r2 = new Rectangle(screenPos, p.Size); 
				if (r.IntersectsWith(r2)) {
					GetChoreography().ChViewstate.Selection.AddCue(p.GetCue());
				}
			}
			// Disposing the helper ends the frame; a null selectionHelper is what marks that no
			// frame is in progress.
			ClearSubViews();
		}
		#endregion
	}

	// this HAS TO BE EXECUTED VIA MouseDown ON the panel coming from any cue control,
	// we can not capture MouseMove and MouseDown on that same Panel reliably. Thats why we route all those back to here,...
	public void OnContentMouseDown(object sender, MouseEventArgs e) {
		if (e.Button == System.Windows.Forms.MouseButtons.Right) {
			// Right-click listeners are notified, and the selection logic below still runs for the
			// same click.
			ExtensionMethodsShared.Fire(contextRequestedHandlers);
		}

		selectionIsRunning = false;

		#region Selection
		Point p = TimelinePanel_GetRealMousePositionConsideringTheCaptureObject(sender, e);

		PageCaching_Placeholder panel = sender as PageCaching_Placeholder;

		if (panel != null) {
			// On a cue panel, Ctrl toggles the cue when frame selection is enabled, and a click on
			// an unselected cue replaces the selection. A click on a cue that is already selected
			// leaves the selection as it is, and OnCueMouseUp may then collapse it.
			if (System.Windows.Forms.Control.ModifierKeys.Has(Keys.Control) && IsSelectionFrameEnabled()) {
				GetChoreography().ChViewstate.Selection.ToggleCue(panel.GetCue());
				selectionIsRunning = true;
				return;
			} else if (!Bridge.Enumerable.Contains(GetChoreography().ChViewstate.Selection, panel.GetCue())) {
				selectionIsRunning = true;
				GetChoreography().ChViewstate.Selection.SetCue(panel.GetCue());
				return;
			}

		} else if (e.Button == System.Windows.Forms.MouseButtons.Left) {
			float clickTime = timelinePanel.PixelToTime(p.X);

			// For clicks on empty space the host gets the first chance, with the click time and
			// content Y. Only when it returns false is the selection cleared (unless Ctrl is held)
			// and a frame possibly started.
			if (!editorHost.OnTimelineClick(clickTime, timelinePanel.ToContentY(p.Y))) {

				// or without this, after ctrl+clickering something, the next single plain click would select multiple
				if (!System.Windows.Forms.Control.ModifierKeys.Has(Keys.Control)) {
					GetChoreography().ChViewstate.Selection.Reset();
				}

				if (IsSelectionFrameEnabled()) {
					selectionHelper = new SelectionHelper();
					selectionOrigin = e.Location;
				}
			}
		}
		#endregion
	}

	public void OnCueMouseUp(object sender, MouseEventArgs e, Cue one) {
		// we have a(t least one) Cue that ISN'T the only one in selection
		if (Bridge.Enumerable.Count(GetChoreography().ChViewstate.Selection) > 1 && Bridge.Enumerable.Contains(GetChoreography().ChViewstate.Selection, one) && !selectionIsRunning) {
			GetChoreography().ChViewstate.Selection.SetCue(one);
		}
		selectionIsRunning = false;
	}

	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimelineEditor));
		this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
		this.previewButton = new ToggleImageButton();
		this.timelinePanel = new ZalraLix.UI.TimelinePanel();
		this.lblCurrentTimePos = new System.Windows.Forms.Label();
		this.zoomTrackbar = new ZalraLix.UI.ZoomTrackbar();
		this.commandButton = new ClickCommandButton();
		((System.ComponentModel.ISupportInitialize)(this.previewButton)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.commandButton)).BeginInit();
		this.SuspendLayout();
		// 
		// previewButton
		// 
		this.previewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.previewButton.Cursor = System.Windows.Forms.Cursors.Hand;
		this.previewButton.Location = new System.Drawing.Point(446, 0);
		this.previewButton.Name = ResourceStrings.DecodeString(-412345897);
		this.previewButton.Size = new System.Drawing.Size(32, 32);
		this.previewButton.TabIndex = 7;
		this.previewButton.TabStop = false;
		this.toolTip1.SetToolTip(this.previewButton, ResourceStrings.DecodeString(-412345175));
		// 
		// timelinePanel
		// 
		this.timelinePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
		this.timelinePanel.AutoScrollMargin = new System.Drawing.Size(20, 0);
		this.timelinePanel.BackColor = System.Drawing.SystemColors.Control;
		this.timelinePanel.Choreography = null;
		this.timelinePanel.Location = new System.Drawing.Point(0, 0);
		this.timelinePanel.Name = ResourceStrings.DecodeString(-412345858);
		this.timelinePanel.ShowMarkerInContentPanel = true;
		this.timelinePanel.Size = new System.Drawing.Size(440, 245);
		this.timelinePanel.TabIndex = 0;
		// 
		// lblCurrentTimePos
		// 
		this.lblCurrentTimePos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.lblCurrentTimePos.Location = new System.Drawing.Point(436, 0);
		this.lblCurrentTimePos.Name = ResourceStrings.DecodeString(-412345871);
		this.lblCurrentTimePos.Size = new System.Drawing.Size(39, 31);
		this.lblCurrentTimePos.TabIndex = 5;
		this.lblCurrentTimePos.Visible = false;
		// 
		// zoomTrackbar
		// 
		this.zoomTrackbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Right)));
		this.zoomTrackbar.Location = new System.Drawing.Point(446, 69);
		this.zoomTrackbar.Margin = new System.Windows.Forms.Padding(4);
		this.zoomTrackbar.MaximumSize = new System.Drawing.Size(35, 1000);
		this.zoomTrackbar.Name = ResourceStrings.DecodeString(-412345960);
		this.zoomTrackbar.Size = new System.Drawing.Size(32, 175);
		this.zoomTrackbar.TabIndex = 6;
		this.zoomTrackbar.Value = 1;
		// 
		// commandButton
		// 
		this.commandButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.commandButton.Cursor = System.Windows.Forms.Cursors.Hand;
		this.commandButton.Image = ((System.Drawing.Image)(resources.GetObject(ResourceStrings.DecodeString(-412345945))));
		this.commandButton.Location = new System.Drawing.Point(446, 34);
		this.commandButton.Name = ResourceStrings.DecodeString(-412346298);
		this.commandButton.Size = new System.Drawing.Size(32, 32);
		this.commandButton.TabIndex = 9;
		this.commandButton.TabStop = false;
		// 
		// TimelineEditor
		// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		this.Controls.Add(this.commandButton);
		this.Controls.Add(this.previewButton);
		this.Controls.Add(this.timelinePanel);
		this.Controls.Add(this.zoomTrackbar);
		this.Controls.Add(this.lblCurrentTimePos);
		this.Name = ResourceStrings.DecodeString(-412346257);
		this.Size = new System.Drawing.Size(478, 248);
		((System.ComponentModel.ISupportInitialize)(this.previewButton)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.commandButton)).EndInit();
		this.ResumeLayout(false);
	}

	protected override void OnPaint(PaintEventArgs e) {
		Contract.Requires(e != null);
		base.OnPaint(e);
	}

	internal void SaveCueSnapshot() {
		// An empty selection keeps the previous snapshot instead of clearing it.
		if (GetChoreography().ChViewstate.Selection.Cues.Count > 0) {
			lastSelection = Bridge.Enumerable.ToList(GetChoreography().ChViewstate.Selection);
		}
	}

	internal bool HasCueSnapshot() {
		return lastSelection.Count > 0;
	}

	internal void PasteCues(bool atContextMenuPosition) {
		FireworkEffectLibrary library = editorHost.Library;
		if (HasCueSnapshot()) {
			List<Cue> copies = Bridge.Enumerable.ToList(Bridge.Enumerable.Select(lastSelection, cue => cue.CreateCopy(library)));
			Point location;
			if (atContextMenuPosition) {
				location = mousePositionForContextMenu;
			} else {
				location = timelinePanel.ContentPanel.PointToClient(System.Windows.Forms.Control.MousePosition);
			}
			// Tests the current mouse position even for context-menu pastes; when the mouse is
			// outside, a message is shown and nothing is added.
			if (IsMouseInsideContent()) {
				// AutoScrollPosition.Y is zero or negative, so subtracting it turns a client Y
				// into a content Y.
				int contentY = location.Y - timelinePanel.ContentPanel.AutoScrollPosition.Y;
				float earliestStart = Bridge.Enumerable.Min(copies, cue => cue.StartTime);
				foreach (Cue cue in copies) {
					// Relative spacing is kept: copies starting at 12 s and 15 s, pasted where the
					// pixel maps to 40 s, land at 40 s and 43 s.
					cue.StartTime = timelinePanel.PixelToTime(location.X) + (cue.StartTime - earliestStart);
				}
				// Moves the copies' tracks so the copy with the lowest track number lands at the
				// target Y before the copies join the choreography.
				GetChoreography().ReorderTracks(copies, Bridge.Enumerable.MinElement(copies, cue => cue.ViewState.TrackNr), contentY, contentY);
				foreach (Cue cue in copies) {
					GetChoreography().Add(cue);
				}
				GetChoreography().ChViewstate.Selection.SetCues(copies);
				return;
			}
			Dialogs.ShowInformation(L.Loc(ResourceStrings.DecodeString(-412346243)), L.Loc(ResourceStrings.DecodeString(-412346343)));
		}
	}

	internal bool IsMouseInsideContent() {
		return timelinePanel.ContentPanel.ClientRectangle.Contains(timelinePanel.ContentPanel.PointToClient(System.Windows.Forms.Control.MousePosition));
	}

	internal void ApplyEffectIdentifier(EffectIdentifier identifier) {
		editorHost.ApplyEffectIdentifier(identifier);
	}

	internal void ApplyMusicCue(MusicCue cue) {
		editorHost.ApplyMusicCue(cue);
	}

	internal void NotifyEditorChanged() {
		editorHost.NotifyEditorChanged();
	}

	internal void UpdateScrollWidth(PageCaching_Placeholder panel) {
		// While a panel is resized, the minimum scroll width is the visible width plus the
		// scrolled offset, so the content can scroll right; ResetScrollWidth removes this and
		// recomputes the extent.
		timelinePanel.ContentPanel.AutoScrollMinSize = new Size(timelinePanel.ContentPanel.Width - timelinePanel.ContentPanel.AutoScrollPosition.X, 0);
	}

	internal void ResetScrollWidth(PageCaching_Placeholder panel) {
		timelinePanel.ContentPanel.AutoScrollMinSize = Size.Empty;
		timelinePanel.UpdateScrollExtent();
	}

	[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "selectionHelper")]
	protected override void Dispose(bool disposing) {
		if (components != null) {
			components.Dispose();
		}
		components = null;
		// Disposes the frame helper if a drag is still in progress.
		ClearSubViews();
		base.Dispose(disposing);
	}

	public void ActivateSelectedCue() {
		// The panel lookup can return null if no panel shows that cue; then nothing is edited.
		if (GetChoreography().ChViewstate.Selection.First() != null) {
			PageCaching_Placeholder panel = FindPanel(GetChoreography().ChViewstate.Selection.First());
			if (panel != null) {
				panel.BeginEditComment();
			}
		}
	}

	internal void EditSelectedFirework(FireworkEffectLibrary library) {
		// Editing needs exactly one selected cue; in every other case a message is shown.
		if (Bridge.Enumerable.Count(GetChoreography().ChViewstate.Selection) != 1) {
			Dialogs.ShowMessage(L.Loc(ResourceStrings.DecodeString(-412347138)));
			return;
		}
		ICueWithFirework cueWithFirework = GetChoreography().ChViewstate.Selection.Single() as ICueWithFirework;
		if (cueWithFirework != null) {
			using (AnythingEditorPopup popup = new AnythingEditorPopup()) {
				popup.AllowCancel = false;
				MyPropertyBag propertyBag = new MyPropertyBag();
				Metadata metadata;
				FireworkEffect effect = library.Find(cueWithFirework.Model);
				// A model that is not in the library gets empty metadata, so the popup still
				// opens.
				if (effect == null) {
					metadata = new Metadata();
				} else {
					metadata = effect.Metadata;
				}
				propertyBag[ResourceStrings.DecodeString(-412346327)] = metadata;
				popup.ChangeBindingTo(cueWithFirework, ResourceStrings.DecodeString(-412346320), propertyBag);
				popup.ShowDialog();
			}
		}
	}

	internal void ShiftCuesFrom(Cue anchor, float oldStartTime, float newStartTime, int sourceY, int targetY) {
		if (GetChoreography().ChViewstate.Selection.Cues.Count == 0) {
			return;
		}
		// Delta is clamped so that no selected cue starts before zero: moving by -5 s with a
		// selected cue at 3 s shifts every selected cue by -3 s.
		float delta = newStartTime - oldStartTime;
		foreach (Cue cue in GetChoreography().ChViewstate.Selection) {
			delta = Math.Max(-cue.StartTime, delta);
		}
		foreach (Cue cue in Bridge.Enumerable.ToList(GetChoreography().ChViewstate.Selection)) {
			cue.StartTime = cue.StartTime + delta;
		}
		GetChoreography().ReorderTracks(GetChoreography().ChViewstate.Selection, anchor, sourceY, targetY);
	}

	private bool IsSelectionFrameEnabled() {
		return false;
	}
}

internal abstract class CueGrouperBase : EffectCollection {
	/// <summary>
	/// Subclasses supply the model-space position of a source and the existing group for it, or
	/// null when there is none.
	/// </summary>
	protected abstract Vector3 GetPosition(LightSource source);
	protected abstract LightGroup FindGroup(LightSource source);

	public CueGrouperBase() {
	}

	protected virtual bool IsGroupable(LightSource source) {
		Vector3 posInModel = GetPosition(source);
		float f = MultiLightEffect.ComputeMaxIntensity(source.GetOrigin(), posInModel, source.GetColor());
		// A source is groupable only when its computed maximum intensity at that position exceeds
		// 0.002.
		return 0.002f < f;
	}

	/// <summary>
	/// Skips sources with non-positive intensity or too little reach and puts each remaining source
	/// in its found group or a new one, which is also recorded in backup. Groups that were touched
	/// go into pending without duplicates; empty children are then pruned and empty groups dropped,
	/// iterating backwards so RemoveAt does not skip entries.
	/// </summary>
	public override GroupList Accept(IList<CueItem> locations) {
		backup.Clear();
		LightGroup group;
		foreach (CueItem location in locations) {
			if (location.GetIntensity() <= 0f) continue;
			if (!this.IsGroupable(location)) continue;
			group = FindGroup(location);
			if (group == null) {
				group = new LightGroup(location.GetOrigin(), GetPosition(location));
				backup.Add(group);
			}
			group.Children.Add(location);
			if (!pending.Contains(group)) {
				pending.Add(group);
			}
		}
		foreach (LightGroup tm in pending) {
			tm.PruneEmpty();
		}
		for (int i = pending.Count - 1; i >= 0; i--) {
			if (pending[i].IsEmpty()) {
				pending.RemoveAt(i);
			}
		}
		// items and the return value are the same list instance as pending.
		items = pending;
		return pending;
	}
}
