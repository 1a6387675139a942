/*
 * A WinForms user control that shows a choreography's cues on a scrollable timeline panel, with a
 * zoom trackbar, a start/stop button and a playback time label. SubscribeTo binds a choreography
 * to the control. It drops the old cue views, hooks add, remove and property events, builds a view
 * for each existing cue, then syncs the playback display. Selection lives in SelectedCueView,
 * which raises SelectionChanged. Clicks on empty timeline space and cue edit requests are
 * forwarded to the EditorHost given through ParentControl, so that host must be set before they
 * occur.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.Properties;
using ZalraLixShared;

namespace ZalraLix.UI
{
	internal class CueTimeline : UserControl
	{
		/// <summary>
		/// Trackbar value applied once in the constructor, before the Scroll handler is attached.
		/// </summary>
		int defaultZoomLevelOnTrackbar = 60;
		/// <summary>
		/// When true, the panel follows the playback marker, but only while the choreography is
		/// playing (see choreography_OtherPropertyChanged).
		/// </summary>
		bool ScrollAlongWithPlayback = true;

		// Fields
		EditorHost choreographyControl;
		public event Action UserRequestStartStop;
		private ICommand<float> player;
		public TimelinePanel CuePanel;
		

		#region Basic Properties
		public TimelineSnapping Snapping { get; set; }

		/// <summary>
		/// Receives the time from the panel's Seek event; while null, seeks are ignored.
		/// </summary>
		public ICommand<float> Player { get { return player; } set { player = value; } }

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EditorHost ParentControl { set { choreographyControl = value; } }

		public float PixelsPerSecond { get { return CuePanel.PixelsPerSecond; } }

		Cue clipboardCue;

		CueVC selectedItem;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CueVC SelectedCueView
		{
			get { return selectedItem; }
			// Order matters: the old view is deselected, the field is replaced, SelectionChanged
			// fires, and only then is the new view marked selected. Handlers therefore already see
			// the new SelectedCue. Assigning the current value does nothing and raises no event.
			private set
			{
				if (value != selectedItem)
				{
					if (selectedItem != null)
						selectedItem.IsSelected = false;


					selectedItem = value;
					OnSelectionChanged();

					if (selectedItem != null)
						selectedItem.IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Null when no cue view is selected.
		/// </summary>
		public Cue SelectedCue
		{
			get
			{
				if (SelectedCueView == null)
					return null;
				else
					return SelectedCueView.Cue;
			}
		}

		public Size ContentPanelSize { get { return CuePanel.ContentPanel.ClientRectangle.Size; } }

		public Panel ContentPanel { get { return CuePanel.ContentPanel; } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public event Action<Cue> SelectionChanged;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public event Action MouseEnterContent;
		
		public event MouseEventHandler MouseMoveOnContent;
		#endregion

		#region Constructor & Event Listeners
		public CueTimeline()
		{			
			// Must run first, because it creates CuePanel and zoomTrackbar, which the following
			// lines use.
			InitializeComponent();
			CuePanel.ContentPanel.MouseEnter += new EventHandler(ContentPanel_MouseEnter);

			//Attach Mouse-Wheel event handler to wheel zooming stuff:
			MouseWheel += new MouseEventHandler(OnMouseWheel);
			CuePanel.MouseWheel += new MouseEventHandler(OnMouseWheel);

			CuePanel.Seek += OnSeek;

			//Zoom Trackbar changes, update the CueTimeline
			zoomTrackbar.Value = defaultZoomLevelOnTrackbar;
			// The handler is called directly so the initial scale is applied before it is
			// subscribed to Scroll.
			zoomTrackbar_Scroll(this, EventArgs.Empty);
			zoomTrackbar.Scroll += new EventHandler(zoomTrackbar_Scroll);

			CuePanel.ContentPanel.MouseDown += new MouseEventHandler(timeLine_MouseDown);
			CuePanel.ContentPanel.MouseMove += new MouseEventHandler(timeLine_MouseMove);

			OnIsplayingChanged(false);
		}

		void ContentPanel_MouseEnter(object sender, EventArgs e)
		{
			if (MouseEnterContent != null)
				MouseEnterContent();
		}


		/// <summary>
		/// The time at the left edge is read before rescaling and scrolled back to afterwards, so
		/// the visible start stays put. For example, if 12 s was at the left edge before zooming,
		/// 12 s is still there after the scale changes.
		/// </summary>
		void zoomTrackbar_Scroll(object sender, EventArgs e)
		{
			//We need to know where the scroller is focussed on right now.
			float screenLocation = CuePanel.AbsoluteLocationToTime(CuePanel.VisibleRectangle.Left);
			CuePanel.SetScale((int)zoomTrackbar.Value);
			CuePanel.ScrollToTime(screenLocation);
		}

		void OnSelectionChanged()
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(SelectedCue);
			}
		}

		void OnMouseWheel(object sender, MouseEventArgs e)
		{
			// Up the zoom-level of the timeline:
			int newval = zoomTrackbar.Value + e.Delta;
			if (newval < zoomTrackbar.Minimum)
				newval = zoomTrackbar.Minimum;
			else if (newval > zoomTrackbar.Maximum)
				newval = zoomTrackbar.Maximum;

			zoomTrackbar.Value = newval;
		}
		#endregion

		#region Choreography Events

		internal void SubscribeTo(Choreography choreography)
		{
			// Old views and selection are cleared before the new choreography is assigned and its
			// cues are added.
			RemoveAllCueVCs();

			this.choreography = choreography;
			choreography.ItemAdded += new Action<Cue>(choreography_CueAdded);
			choreography.ItemRemoved += new Action<Cue>(choreography_CueRemoved);
			choreography.OtherPropertyChanged += choreography_OtherPropertyChanged;

			foreach (Cue cue in choreography.Items)
				choreography_CueAdded(cue);

			choreography_OtherPropertyChanged();
		}
		void choreography_OtherPropertyChanged()
		{
			// One decimal place, e.g. 4.56 shows as "4.6s".
			currentTimeLabel.Text = choreography.PlaybackPosition.ToString("F1") + "s";

			CuePanel.SetPlaybackPosition(choreography.PlaybackPosition, ScrollAlongWithPlayback && choreography.IsPlaying);

			OnIsplayingChanged(choreography.IsPlaying);
		}

		void RemoveAllCueVCs()
		{
			if(CuePanel != null)
				CuePanel.ClearCues();
			// Raises SelectionChanged with null if a cue was selected.
			SelectedCueView = null;
		}

		void OnSeek(object sender, SeekEventArgs eventArgs)
		{
			if (Player != null)
				Player.Execute(eventArgs.Time);
		}

		void choreography_CueRemoved(Cue cue)
		{
			// Selection is cleared before the view is removed, so no removed cue stays selected.
			if (SelectedCue == cue)
				SelectedCueView = null;

			CuePanel.RemoveCue(cue);
		}

		void choreography_CueAdded(Cue cue)
		{
			CueVC cvc = new RealCueVC(this, cue);
			// Selection is set before AddCue, so SelectionChanged fires before the view is in the
			// panel.
			if (cue.ViewState.SelectAfterAdding)
				SelectedCueView = cvc;

			CuePanel.AddCue(cvc);

			// Takes focus only if neither this control nor a child already has it.
			if (!ContainsFocus)
				Focus();
		}

		#endregion

		#region Clamping the velocity of a mouse drag

		public int GetMinimumYPosition(CueVC item)
		{
			return 0;
		}

		public int GetMaximumYPosition(CueVC item)
		{
			// Keeps the item's bottom inside CuePanel. For example, with bottom 231 and item
			// height 30, the limit is 201.
			return CuePanel.ClientRectangle.Bottom - item.Height;
		}

		public Point ClampInsideAllowedArea(CueVC item, Point desiredPosition)
		{
			// Only Y is clamped; X passes through unchanged.
			desiredPosition.Y = Math.Max(desiredPosition.Y, GetMinimumYPosition(item));
			desiredPosition.Y = Math.Min(desiredPosition.Y, GetMaximumYPosition(item));
			return desiredPosition;
		}
		#endregion

		#region UI Eventhandlers

		private Point GetGlobalMouseLocation(object sender, MouseEventArgs e)
		{
			if (sender is CueVC)
			{
				CueVC item = (CueVC)sender;
				Point pt = e.Location;

				// A CueVC reports mouse positions relative to itself, so its location is added.
				// For example, a click at (5,3) on an item at (100,40) becomes (105,43).
				return new Point(pt.X + item.Location.X, e.Location.Y + item.Location.Y);
			}
			else
			{
				return e.Location;
			}
		}

		public void timeLine_MouseMove(object sender, MouseEventArgs e)
		{
			if (MouseMoveOnContent != null)
				MouseMoveOnContent(sender, e);
		}

		public void timeLine_MouseDown(object sender, MouseEventArgs e)
		{
			Point globalMouse = GetGlobalMouseLocation(sender, e);

			CueVC item = sender as CueVC;
			if (item != null)
			{
				// A click on a cue selects it; a click on empty space clears the selection and
				// hands the time and content Y to the editor host.
				SelectedCueView = item;
			}
			else //Only create new firework when CLICKING on the timeline, not on items.
			{
				//Wow, people are really inconsistent here. CueVC.Location is in its parent's coordinate system, but CueVC.Width isn't.
				float timeAt = CuePanel.PixelToTime(globalMouse.X);

				//Remove selecitons:
				if (SelectedCueView != null) SelectedCueView.IsSelected = false;
				SelectedCueView = null;

				choreographyControl.OnTimelineClick(timeAt, CuePanel.ToContentY(globalMouse.Y));
			}
		}

		#endregion

		#region Form Designer Functions
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		private ZoomTrackbar zoomTrackbar;
		private System.Windows.Forms.PictureBox startStopButton;
		private System.Windows.Forms.Label currentTimeLabel;
				
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.currentTimeLabel = new System.Windows.Forms.Label();
			this.startStopButton = new System.Windows.Forms.PictureBox();
			this.CuePanel = new TimelinePanel();
			this.zoomTrackbar = new ZalraLix.UI.ZoomTrackbar();
			((System.ComponentModel.ISupportInitialize)(this.startStopButton)).BeginInit();
			this.SuspendLayout();
			// 
			// currentTimeLabel
			// 
			this.currentTimeLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.currentTimeLabel.Location = new System.Drawing.Point(338, 0);
			this.currentTimeLabel.Name = "currentTimeLabel";
			this.currentTimeLabel.Size = new System.Drawing.Size(39, 31);
			this.currentTimeLabel.TabIndex = 5;
			this.currentTimeLabel.Visible = false;
			// 
			// startStopButton
			// 
			this.startStopButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.startStopButton.Cursor = Cursors.Hand;
			this.startStopButton.Location = new System.Drawing.Point(348, 0);
			this.startStopButton.Name = "startStopButton";
			this.startStopButton.Size = new System.Drawing.Size(32, 32);
			this.startStopButton.TabIndex = 7;
			this.startStopButton.TabStop = false;
			this.toolTip1.SetToolTip(this.startStopButton, "Fire");
			this.startStopButton.Click += new System.EventHandler(this.startStopButton_Click);
			this.startStopButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.startStopButton_MouseDown);
			// 
			// CuePanel
			// 
			this.CuePanel.Anchor = ((AnchorStyles)(((((AnchorStyles.Top | AnchorStyles.Bottom)
									| AnchorStyles.Left)
									| AnchorStyles.Right))));
			this.CuePanel.AutoScrollMargin = new System.Drawing.Size(20, 0);
			this.CuePanel.BackColor = System.Drawing.SystemColors.Control;
			this.CuePanel.Choreography = null;
			this.CuePanel.Location = new System.Drawing.Point(0, 0);
			this.CuePanel.Name = "CuePanel";
			this.CuePanel.PixelsPerSecond = 20F;
			this.CuePanel.PlaybackMarkerColor = System.Drawing.Color.Black;
			this.CuePanel.Size = new System.Drawing.Size(348, 231);
			this.CuePanel.TabIndex = 0;
			this.toolTip1.SetToolTip(this.CuePanel, "Middle mouse button to scroll.");
			this.CuePanel.Load += new System.EventHandler(this.CuePanel_Load);
			// 
			// zoomTrackbar
			// 
			this.zoomTrackbar.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right)));
			this.zoomTrackbar.Location = new System.Drawing.Point(345, 34);
			this.zoomTrackbar.Margin = new Padding(4);
			this.zoomTrackbar.MaximumSize = new System.Drawing.Size(35, 1000);
			this.zoomTrackbar.Name = "zoomTrackbar";
			this.zoomTrackbar.Size = new System.Drawing.Size(32, 197);
			this.zoomTrackbar.TabIndex = 6;
			this.zoomTrackbar.Value = 1;
			// 
			// CueTimeline
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.startStopButton);
			this.Controls.Add(this.CuePanel);
			this.Controls.Add(this.zoomTrackbar);
			this.Controls.Add(this.currentTimeLabel);
			this.Name = "CueTimeline";
			this.Size = new System.Drawing.Size(380, 234);
			((System.ComponentModel.ISupportInitialize)(this.startStopButton)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}
		
		internal void CopySelectedCue()
		{
			// Only the reference is stored; the copy is made at paste time, so edits to the
			// original before pasting appear in the pasted cue.
			if (SelectedCueView != null)
				clipboardCue = SelectedCueView.Cue;
		}

		internal void Paste(FireworkEffectLibrary library)
		{
			if (clipboardCue != null)
			{
				Cue copy = clipboardCue.CreateCopy(library);

				Point cursor = CuePanel.ContentPanel.PointToClient(MousePosition);
				if (CursorInsideCuePanel())
				{
					// AutoScrollPosition.Y is zero or negative when scrolled, so subtracting it
					// adds the scroll offset. For example, cursor Y 50 with the view scrolled 100
					// down gives 150.
					int screenYLocation = cursor.Y - CuePanel.ContentPanel.AutoScrollPosition.Y;
					copy.StartTime = CuePanel.PixelToTime(cursor.X);

					// A fresh view state puts the copy at the cursor's track but keeps the copied
					// SelectAfterAdding flag.
					copy.ViewState = new CueViewstate {
						YCoordinate = screenYLocation,
						TrackNr = choreography.ChViewstate.GetTrackNr(screenYLocation),
						SelectAfterAdding = copy.ViewState.SelectAfterAdding };
					choreography.Add(copy);
				}
				else
					Dialogs.ShowInformation("Please move the cursor over the timeline to paste.", "Copy / Paste");
			}
		}
		/// <summary>
		/// Tests the cursor in ContentPanel client coordinates; Paste refuses to add anything when
		/// this is false.
		/// </summary>
		internal bool CursorInsideCuePanel()
		{
			return CuePanel.ContentPanel.ClientRectangle.Contains(CuePanel.ContentPanel.PointToClient(MousePosition));
		}
		#endregion

		/// <summary>
		/// These three requests are passed to the editor host without change.
		/// </summary>
		internal void OnUserRequestEffectEditing(EffectIdentifier id)
		{
			choreographyControl.ApplyEffectIdentifier(id);
		}
		internal void OnUserRequestMusicConfiguration(MusicCue mc)
		{
			choreographyControl.ApplyMusicCue(mc);
		}
		internal void OnUserRequestChangeFirework(ICueWithFirework cf)
		{
			choreographyControl.OnUserRequestChangeFW(cf);
		}

		internal void DragStarted(CueVC cueVC)
		{
			//We expand the AutoScrollMinSize temporarily, such that there's room for a cue
			//To be dragged outside of the duration of the show.
			CuePanel.ContentPanel.AutoScrollMinSize = new Size(CuePanel.ContentPanel.Width - CuePanel.ContentPanel.AutoScrollPosition.X, 0);
		}
		internal void DragStopped(CueVC cueVC)
		{
			// Restores normal scrolling; each DragStarted expects a matching DragStopped.
			CuePanel.ContentPanel.AutoScrollMinSize = Size.Empty;
		}

        /// <summary>
        /// No own field: the choreography is stored on CuePanel.
        /// </summary>
        public ZalraLix.Choreography choreography
        {
            get
            {
                return CuePanel.Choreography;
            }
            private set
            {
                CuePanel.Choreography = value;
            }
        }


        private void startStopButton_Click(object sender, EventArgs e)
		{
			//Nothing should really happen here, and what does has already happened because of
			//the MouseDown event (prohibits multiple start/stop actions at once)
		}

		/// <summary>
		/// Shows the stop image while playing and the play image otherwise; the constructor calls
		/// it with false.
		/// </summary>
		internal void OnIsplayingChanged(bool playing)
		{
			if (playing)
				startStopButton.Image = ButtonImages.GetStopImage();
			else
				startStopButton.Image = ButtonImages.GetPlayImage();
		}

        private void startStopButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (UserRequestStartStop != null)
                UserRequestStartStop();
        }

		private void CuePanel_Load(object sender, EventArgs e)
		{

		}
	}
}
