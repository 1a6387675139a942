/*
 * Shows one cue as a block on a timeline editor. The block's size comes from the cue's duration
 * and view-state height, and its position from the cue's start time and vertical position, both
 * converted through the editor's timeline panel. The constructor subscribes UpdateView to the
 * cue's Changed event; UpdateView recomputes geometry, colour and title, and rebuilds the context
 * menu from the cue's current type and used effects. Mouse events from the block and its title
 * label go to the same handlers, where mouse-up either ends a resize, turning the pixel delta into
 * a fire-duration change, or ends a drag. OnPaint draws overlays, a selection border, an optional
 * ascent bar and one vertical line per important event.
 */
using ZalraLix;
using ZalraLix.UI;
using ZalraLix.UI.Export;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using SlimEngine;

internal class PageCaching_Placeholder : UserControl
{
	protected Cue cue;

	protected bool isDragging;

	/// <summary>
	/// Subtracted from the content-space pointer in MoveTo, and compared with the client-space
	/// release point on mouse-up to tell a click from a drag.
	/// </summary>
	protected Point dragStartPoint;

	private bool isSelected = false;

	protected bool isHighlighted;

	private List<CueOverlay> overlays = new List<CueOverlay>();

	/// <summary>
	/// Static, so it is shared by every cue block; it is true from BeginEditComment until
	/// CommitComment runs.
	/// </summary>
	public static bool IsEditingComment = false;

	private readonly Font normalFont;

	private readonly Font boldFont;

	protected bool isResizing = false;

	/// <summary>
	/// On mouse-up, the X distance from this point is converted to time and added to the cue's fire
	/// duration.
	/// </summary>
	protected Point resizeStartPoint;

	protected int resizeOffset;

	/// <summary>
	/// Lower bound on the width in UpdateView, so a zero-length cue still gets 24 pixels.
	/// </summary>
	protected int minWidth = 24;

	protected int resizeHandleWidth = 11;

	private string startFireworksText = L.Get("Click to start fireworks now.", string.Empty) + "Double click to preview this cue.";

	private string customTextMenuText = L.Loc("Enter Custom Text");

	private string setNowText = L.Loc("Set Now (Skyline)");

	private string removeCueText = L.Loc("Remove Cue");

	private string previewText = L.Loc("preview");

	private string setTimeText = L.Loc("Set Time");

	private TextBox customTextBox;

	public static readonly Color SelectionColor = Color.FromArgb(51, 137, 124);

	public static readonly Color MusicCueColor = Color.FromArgb(216, 216, 216);

	private readonly Pen eventPen;

	/// <summary>
	/// While the choreography plays and cacheEventsWhilePlaying is set, these events are fetched
	/// once and reused across paints; otherwise OnPaint refetches them on every paint.
	/// </summary>
	private IList<CueEvent> importantEvents;

	private bool eventsCached;

	private bool cacheEventsWhilePlaying = true;

	private bool dragAllowed;

	private IContainer components;

	protected Label titleLabel;

	private ToolTip toolTip;

	protected ContextMenuStrip contextMenu;

	/// <summary>
	/// Static and shared by all instances; created once in the static constructor.
	/// </summary>
	private static readonly Pen ascentPen;

	private TimelineEditor editor;

	public PageCaching_Placeholder(TimelineEditor a, Cue b)
	{
		// The editor must be set before SetCue, because UpdateView reads the editor's timeline
		// panel and choreography.
		SetEditor(a);
		eventPen = new Pen(Color.DarkGray, 1f);
		if (b is MusicCue)
		{
			eventPen.Color = Color.Red;
		}
		SetDragAllowed(true);
		// Creates titleLabel and contextMenu, which the font fields and UpdateView (via SetCue)
		// need, so it must run before both.
		InitializeComponent();
		normalFont = titleLabel.Font;
		boldFont = new Font(titleLabel.Font, FontStyle.Bold);
		SetCue(b);
		// At this point the only child is titleLabel, so clicks on the title go to the same mouse
		// handlers as the block.
		foreach (Control control in base.Controls)
		{
			control.MouseDown += OnMouseDown;
			control.MouseMove += OnMouseMove;
			control.MouseUp += OnControlMouseUp;
		}
		UiTheme.Apply(this);
	}

	protected TimelineEditor GetEditor()
	{
		return editor;
	}

	protected void SetEditor(TimelineEditor a)
	{
		editor = a;
	}

	public Point GetLocation()
	{
		return base.Location;
	}

	public Point GetBottomRight()
	{
		Rectangle clientRectangle = base.ClientRectangle;
		return new Point(clientRectangle.Right, base.ClientRectangle.Bottom);
	}

	protected bool IsDragging()
	{
		return isDragging;
	}

	protected void SetDragging(bool a)
	{
		// Acts only on a real change, so each UpdateScrollWidth call is matched by exactly one
		// ResetScrollWidth.
		if (isDragging != a)
		{
			isDragging = a;
			if (a)
			{
				GetEditor().UpdateScrollWidth(this);
			}
			else
			{
				GetEditor().ResetScrollWidth(this);
			}
		}
	}

	public bool IsDragAllowed()
	{
		return dragAllowed;
	}

	protected void SetDragAllowed(bool a)
	{
		dragAllowed = a;
	}

	public Cue GetCue()
	{
		return cue;
	}

	protected void SetCue(Cue a)
	{
		cue = a;
		UpdateView();
		// Subscribed after the first UpdateView; Dispose removes this handler.
		cue.Changed += OnCueChanged;
	}

	public void SetSelected(bool a)
	{
		if (a != isSelected)
		{
			isSelected = a;
			// Selecting bolds the title and brings the block to the front so it draws over
			// overlapping cues; deselecting restores the normal font and clears the border style.
			if (a)
			{
				titleLabel.Font = boldFont;
				BringToFront();
				Select();
			}
			else
			{
				BorderStyle = BorderStyle.None;
				titleLabel.Font = normalFont;
			}
			Invalidate();
			Update();
		}
	}

	public bool IsHighlighted()
	{
		return isHighlighted;
	}

	public void SetHighlighted(bool a)
	{
		isHighlighted = a;
		Invalidate();
	}

	private void OnCueChanged()
	{
		UpdateView();
	}

	protected virtual void OnMouseDown(object a, MouseEventArgs b)
	{
	}

	protected virtual void OnMouseMove(object a, MouseEventArgs b)
	{
	}

	private bool IsTitleTruncated()
	{
		// True when the label's right edge passes the block's width; for example, a label at X 3
		// and 130 wide in a 121-pixel block gives 133 > 121.
		return checked(titleLabel.Location.X + titleLabel.Width) > Width;
	}

	public void RefreshLayout()
	{
		// A zero timeline scale makes it throw InvalidOperationException instead of laying out.
		if (GetEditor().timelinePanel.PixelsPerSecond == 0f)
		{
			throw new InvalidOperationException(ResourceStrings.DecodeString(-412346202));
		}
		UpdateView();
	}

	private void UpdateToolTip()
	{
		if (IsTitleTruncated())
		{
			// Turning the tooltip off and on again makes it use the newly set text; when the title
			// fits, all tooltips are removed.
			toolTip.ShowAlways = true;
			toolTip.SetToolTip(this, titleLabel.Text);
			toolTip.SetToolTip(titleLabel, titleLabel.Text);
			toolTip.Active = false;
			toolTip.Active = true;
		}
		else
		{
			toolTip.RemoveAll();
		}
	}

	public void UpdateTitle()
	{
		_ = string.Empty;
		titleLabel.Text = cue.Title + string.Empty;
	}

	private void UpdateView()
	{
		// While the cue defers view updates, nothing is recomputed until a later call.
		if (cue.DelayCueVCUpdate > 0)
		{
			return;
		}
		checked
		{
			// Width is duration times pixels per second, at least minWidth. For example, 2.5 s at
			// 40 px/s gives 100 px, but 0.3 s gives 12 and is raised to 24. The checked context
			// throws on overflow.
			int width = Math.Max((int)(cue.Duration * (float)GetEditor().timelinePanel.PixelsPerSecond), minWidth);
			Size size = new Size(width, cue.ViewState.HeightInPixels);
			SuspendLayout();
			// flag marks a size or location change that needs a synchronous repaint; flag2 marks a
			// location change, which also repaints the editor so the old position is cleared.
			bool flag = false;
			bool flag2 = false;
			if (size.Width != base.Size.Width || size.Height != base.Size.Height)
			{
				base.Size = size;
				flag = true;
			}
			Point value = new Point(GetEditor().timelinePanel.TimeToScreenLocation(cue.StartTime), GetEditor().timelinePanel.YPositionToScreenLocation(GetEditor().GetChoreography().ChViewstate.GetVerticalPosition(cue)));
			if (value != base.Location)
			{
				base.Location = value;
				flag = (flag2 = true);
			}
			UpdateTitle();
			BackColor = GetCueColor(cue);
			titleLabel.BackColor = BackColor;
			// The menu is rebuilt from scratch on every view update, so its items follow the cue's
			// current type.
			contextMenu.Items.Clear();
			contextMenu.SuspendLayout();
			if (cue is MusicCue)
			{
				ToolStripItem toolStripItem = contextMenu.Items.Add(L.Loc(ResourceStrings.DecodeString(-412346189)) + ResourceStrings.DecodeString(-412300363));
				toolStripItem.Click += delegate
				{
					// The type is tested again at click time because the cue field may have been
					// replaced since the menu was built.
					if (cue is MusicCue b)
					{
						GetEditor().ApplyMusicCue(b);
					}
				};
			}
			if (cue is ZalraLix.Choreography_Data_Model.ICueWithFirework)
			{
				ToolStripItem toolStripItem2 = contextMenu.Items.Add(startFireworksText);
				toolStripItem2.Click += OnStartFireworksClick;
			}
			if (cue is TextCue)
			{
				ToolStripItem toolStripItem3 = contextMenu.Items.Add(customTextMenuText);
				toolStripItem3.Click += delegate
				{
					if (cue is TextCue textCue)
					{
						if (customTextBox == null)
						{
							customTextBox = new TextBox();
						}
						customTextBox.Dock = DockStyle.Fill;
						customTextBox.Text = textCue.CustomText;
					}
				};
			}
			ToolStripItem toolStripItem4 = contextMenu.Items.Add(setTimeText);
			toolStripItem4.Click += OnSetTimeClick;
			ToolStripItem toolStripItem5 = contextMenu.Items.Add(setNowText);
			toolStripItem5.Click += OnSetNowClick;
			ToolStripItem toolStripItem6 = contextMenu.Items.Add(removeCueText);
			toolStripItem6.Click += delegate
			{
				GetEditor().GetChoreography().Remove(GetCue());
			};
			// Adds one preview item per used effect identifier, with a separator only when there
			// is at least one.
			if (cue.ShowUsedEffectsInContextMenu)
			{
				List<ZalraLix.Effects.EffectIdentifier> list = new List<ZalraLix.Effects.EffectIdentifier>();
				GetCue().GetAllUsedFireworkIDs(list);
				if (list.Count > 0)
				{
					contextMenu.Items.Add(new ToolStripSeparator());
				}
				foreach (ZalraLix.Effects.EffectIdentifier effectIdentifier in list)
				{
					// Copied per iteration so each click handler applies its own identifier.
					ZalraLix.Effects.EffectIdentifier identifier = effectIdentifier;
					ToolStripItem toolStripItem7 = contextMenu.Items.Add(previewText + ResourceStrings.DecodeString(-412301973) + identifier.ToString() + ResourceStrings.DecodeString(-412300363));
					toolStripItem7.Click += delegate
					{
						GetEditor().ApplyEffectIdentifier(identifier);
					};
				}
			}
			_ = cue.ViewState.Preview;
			contextMenu.ResumeLayout();
			ResumeLayout();
			if (flag2)
			{
				GetEditor().Invalidate();
				GetEditor().Update();
			}
			Invalidate();
			if (flag)
			{
				Update();
			}
			UpdateToolTip();
		}
	}

	/// <summary>
	/// Shows the start time as text in a popup editor; the start time changes only if the dialog
	/// returns OK and the text parses back into a time.
	/// </summary>
	private void OnSetTimeClick(object a, EventArgs b)
	{
		EnterTimeDataModel enterTimeDataModel = new EnterTimeDataModel();
		enterTimeDataModel.Time = TableView.Row.TimeToString(cue.StartTime);
		EnterTimeDataModel value = enterTimeDataModel;
		using AnythingEditorPopup anythingEditorPopup = new AnythingEditorPopup();
		anythingEditorPopup.ChangeBindingTo(value, string.Empty, null);
		if (anythingEditorPopup.ShowDialog() == DialogResult.OK && TableView.Row.TryStringToTime(value.Time, out var value2))
		{
			cue.StartTime = value2;
		}
	}

	/// <summary>
	/// When shrinking, it invalidates the strip of the editor the block no longer covers. For
	/// example, going from 100 to 60 wide repaints a 40-pixel strip starting 60 pixels right of the
	/// block's location.
	/// </summary>
	protected void ResizeTo(Size a)
	{
		Size size = base.Size;
		base.Size = a;
		if (size.Width > a.Width)
		{
			Point location = base.Location;
			location.Offset(a.Width, 0);
			GetEditor().Invalidate(new Rectangle(location, new Size(checked(size.Width - a.Width), a.Height)));
			GetEditor().Update();
		}
		Invalidate();
		Update();
	}

	private void OnSetNowClick(object a, EventArgs b)
	{
		GetEditor().SaveCueSnapshot();
	}

	private void OnStartFireworksClick(object a, EventArgs b)
	{
		GetEditor().NotifyEditorChanged();
	}

	/// <summary>
	/// The first matching type decides the colour, so order matters for cue types that derive from
	/// one another; any other cue is blue.
	/// </summary>
	private static Color GetCueColor(Cue a)
	{
		if (a is BaseFireworkCue)
		{
			return Color.FromArgb(255, 191, 102);
		}
		if (a is MusicCue)
		{
			return MusicCueColor;
		}
		if (a is Battery)
		{
			return Color.FromArgb(232, 232, 93);
		}
		if (a is Stepper)
		{
			return Color.FromArgb(255, 214, 89);
		}
		if (a is CameraMoveBase)
		{
			return Color.FromArgb(143, 168, 204);
		}
		if (a is ZalraLix.Choreography_Data_Model.SubChoreography)
		{
			return Color.FromArgb(163, 188, 224);
		}
		return Color.Blue;
	}

	public virtual void RefreshContent()
	{
	}

	/// <summary>
	/// Converts a point in this block's client coordinates into the content panel's coordinates,
	/// then applies the panel's AutoScrollPosition.
	/// </summary>
	private Point ToContentLocation(Point a)
	{
		return MyMath.Subtract(GetEditor().timelinePanel.ContentPanel.PointToClient(PointToScreen(a)), GetEditor().timelinePanel.ContentPanel.AutoScrollPosition);
	}

	/// <summary>
	/// With b set, it turns the pointer into a new start time, snaps it, and shifts the cues
	/// through the editor; otherwise it only moves the control.
	/// </summary>
	internal void MoveTo(Point a, bool b)
	{
		if (b)
		{
			Point point = ToContentLocation(a);
			float num = GetEditor().timelinePanel.AbsoluteLocationToTime(checked(point.X - dragStartPoint.X));
			// Holding Ctrl turns off both grid snapping and snapping to neighbouring cues.
			bool noSnap = Control.ModifierKeys.Has(Keys.Control);
			if (GetEditor().GetChoreography().Snapping != null && !noSnap)
			{
				num = GetEditor().GetChoreography().Snapping.GetSnapPosition(num, GetEditor().GetPixelsPerSecond());
			}
			if (!noSnap)
			{
				num = GetEditor().GetChoreography().SnapToNeighbors(num, cue, GetEditor().GetChoreography().ChViewstate.SelectedCues);
			}
			checked
			{
				// The vertical offset is clamped at zero, so dragging above the grab point never
				// passes a negative value.
				GetEditor().ShiftCuesFrom(GetCue(), GetCue().StartTime, num, Math.Max(point.Y - dragStartPoint.Y, 0), point.Y);
			}
		}
		else
		{
			base.Location = a;
		}
	}

	private void OnControlMouseUp(object a, MouseEventArgs b)
	{
		if (isResizing)
		{
			isResizing = false;
			Point location = b.Location;
			if (!location.Equals(resizeStartPoint))
			{
				// An unmoved release leaves the fire duration unchanged.
				cue.SetFireDuration(cue.GetFireDuration() + GetEditor().timelinePanel.AbsoluteLocationToTime(checked(b.Location.X - resizeStartPoint.X)));
			}
			base.Capture = false;
			// Releases mouse capture and allows dragging again once the resize ends.
			SetDragAllowed(true);
		}
		else if (IsDragging())
		{
			SetDragging(false);
			// The sender's point is mapped to this block's client coordinates, so clicks on the
			// title label compare correctly. The editor's OnCueMouseUp is notified only when the
			// release lands exactly on the drag start, meaning a click without movement.
			if (GetEditor() != null && dragStartPoint == PointToClient(((Control)a).PointToScreen(b.Location)))
			{
				GetEditor().OnCueMouseUp(a, b, cue);
			}
		}
	}

	private void OnLocationChangedHandler(object a, EventArgs b)
	{
	}

	/// <summary>
	/// Paints overlays first, then the selection border, the ascent bar and the event lines on top.
	/// </summary>
	protected override void OnPaint(PaintEventArgs a)
	{
		Contract.Requires(a != null, ResourceStrings.DecodeString(-412326414));
		base.OnPaint(a);
		foreach (CueOverlay item in overlays)
		{
			item.Paint(this, a);
		}
		try
		{
			eventPen.DashStyle = DashStyle.Solid;
		}
		catch (ArgumentException)
		{
		}
		Rectangle clientRectangle = base.ClientRectangle;
		checked
		{
			Rectangle clientRectangle2 = base.ClientRectangle;
			clientRectangle2.Inflate(-4, -4);
			if (isSelected)
			{
				ControlPaint.DrawBorder(a.Graphics, clientRectangle, Color.Black, ButtonBorderStyle.Solid);
			}
			if (cue != null)
			{
				if (GetEditor().GetChoreography().IsPlaying && cacheEventsWhilePlaying)
				{
					if (!eventsCached)
					{
						importantEvents = cue.GetImportantEventsLocal();
						eventsCached = true;
					}
				}
				else
				{
					importantEvents = cue.GetImportantEventsLocal();
					eventsCached = false;
				}
				if (GlobalSettings.CurrentUserSettings.DrawAscentTimes && cue is ZalraLix.Choreography_Data_Model.ICueWithFirework)
				{
					float num2;
					// The ascent bar runs from the first explosion (or 0 if there is none) to the
					// cue's end, clamped inside the block, at Height - 7; a 23-pixel block draws
					// it at y 16.
					IEnumerable<CueEvent> source = from a2 in importantEvents
						orderby a2.StartTime
						where a2.IsExplosion
						select a2;
					num2 = ((!source.Any()) ? 0f : source.First().StartTime);
					float endTime = cue.EndTime;
					int num3 = GetEditor().timelinePanel.TimeToLocalX(endTime);
					if (num3 >= base.Width)
					{
						num3 = base.Width - 1;
					}
					int x = GetEditor().timelinePanel.TimeToLocalX(num2);
					if (x <= 0)
					{
						x = 1;
					}
					int num4 = base.Height - 7;
					a.Graphics.DrawLine(ascentPen, x, num4, num3, num4);
				}
				foreach (CueEvent cueEvent in importantEvents)
				{
					// Events at local time 0 or earlier get no line.
					if (cueEvent.StartTime > 0f)
					{
						int num5 = GetEditor().timelinePanel.TimeToLocalX(cueEvent.StartTime);
						a.Graphics.DrawLine(eventPen, num5, 2, num5, base.Height - 2);
					}
				}
			}
		}
	}

	protected override Point ScrollToControl(Control a)
	{
		return base.ScrollToControl(a);
	}

	internal void AddOverlay(CueOverlay a)
	{
		overlays.Add(a);
	}

	private void CommitComment(TextBox a, IList<Cue> b)
	{
		// Returns once the box has been removed, so pressing Enter and then losing focus commits
		// only once.
		if (a.Parent == null)
		{
			return;
		}
		foreach (Cue item in b)
		{
			// The comment goes to every cue that was selected when editing began, not only this
			// one.
			item.CustomComment = a.Text;
		}
		IsEditingComment = false;
		base.Controls.Remove(a);
		Utility.DisposeAndNull(ref a);
	}

	internal void BeginEditComment()
	{
		TextBox edit = new TextBox();
		edit.Text = cue.CustomComment;
		base.Controls.Add(edit);
		IsEditingComment = true;
		edit.BringToFront();
		edit.Focus();
		edit.Width = base.Width;
		// ToList snapshots the selection, so later selection changes do not change which cues
		// receive the comment.
		List<Cue> selectedCues = GetEditor().GetChoreography().ChViewstate.SelectedCues.ToList();
		edit.KeyPress += delegate(object _, KeyPressEventArgs b)
		{
			if (b.KeyChar == '\r')
			{
				CommitComment(edit, selectedCues);
			}
		};
		edit.Leave += delegate
		{
			CommitComment(edit, selectedCues);
		};
	}

	[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "boldFont")]
	protected override void Dispose(bool a)
	{
		if (a && cue != null)
		{
			// Detaches from the cue's Changed event so the cue no longer refers to this control.
			cue.Changed -= OnCueChanged;
		}
		if (a && components != null)
		{
			components.Dispose();
			if (eventPen != null)
			{
				eventPen.Dispose();
			}
		}
		base.Dispose(a);
	}

	/// <summary>
	/// Builds the title label, tooltip and context menu, turns on double buffering, and hooks the
	/// block's own mouse and location events.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		titleLabel = new Label();
		toolTip = new ToolTip(components);
		contextMenu = new ContextMenuStrip(components);
		SuspendLayout();
		titleLabel.AutoSize = true;
		titleLabel.BackColor = Color.Transparent;
		titleLabel.Location = new Point(3, 1);
		titleLabel.Name = ResourceStrings.DecodeString(-412345514);
		titleLabel.Size = new Size(87, 13);
		titleLabel.TabIndex = 0;
		titleLabel.Text = ResourceStrings.DecodeString(-412345498);
		titleLabel.TextAlign = ContentAlignment.MiddleLeft;
		contextMenu.Name = ResourceStrings.DecodeString(-412345585);
		contextMenu.Size = new Size(61, 4);
		AutoScaleMode = AutoScaleMode.None;
		BackColor = Color.LightSteelBlue;
		base.Controls.Add(titleLabel);
		DoubleBuffered = true;
		base.Name = ResourceStrings.DecodeString(-412345576);
		base.Size = new Size(121, 23);
		base.LocationChanged += OnLocationChangedHandler;
		base.MouseDown += OnMouseDown;
		base.MouseMove += OnMouseMove;
		base.MouseUp += OnControlMouseUp;
		ResumeLayout(performLayout: false);
		PerformLayout();
	}

	static PageCaching_Placeholder()
	{
		// A 7-pixel-wide, semi-transparent white pen used for the ascent bar in every instance.
		ascentPen = new Pen(Color.FromArgb(200, 255, 255, 255), 7f);
	}
}
