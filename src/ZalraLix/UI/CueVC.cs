using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI
{
    /// <summary>
    /// A cue's block in the older timeline (CueTimeline): placed at the cue's start time and
    /// track, as wide as its duration, with the cue's title. A block that was dragged (or, in
    /// RealCueVC, resized) writes the new time, track or duration back to the cue when the mouse
    /// is released.
    /// </summary>
    internal class CueVC : UserControl
    {
        protected readonly CueTimeline Timeline;
        protected readonly ContextMenuStrip cueContextMenu = new ContextMenuStrip();
        protected int resizeWidth = 6;
        protected int minimumWidth = 10;
        protected bool resizing;
        protected bool dragging;
        protected bool CanMove = true;
        protected Point startMousePosition;
        protected Point dragStartLocationOnThis;
        protected int widthAtStartOfResizing;
        private readonly Cue cue;
        private bool isSelected;

        public CueVC(CueTimeline timeline, Cue cue)
        {
            Timeline = timeline;
            this.cue = cue;
            DoubleBuffered = true;
            MouseDown += (sender, e) => TimelineItem_MouseDown(sender, e);
            MouseMove += (sender, e) => TimelineItem_MouseMove(sender, e);
            MouseUp += OnMouseReleased;
            cue.Changed += RefreshLayout;
            RefreshLayout();
        }

        public Cue Cue
        {
            get { return cue; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                Invalidate();
            }
        }

        protected virtual void TimelineItem_MouseDown(object sender, MouseEventArgs e)
        {
        }

        protected virtual void TimelineItem_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Places the block at the cue's time and vertical position in the timeline's scrolled
        /// content.
        /// </summary>
        public void RefreshLayout()
        {
            TimelinePanel panel = Timeline.CuePanel;
            SetBounds(panel.TimeToScreenLocation(cue.StartTime), panel.YPositionToScreenLocation(cue.ViewState.YCoordinate),
                Math.Max(minimumWidth, panel.TimeToLocalX(cue.Duration)), cue.ViewState.HeightInPixels);
            Invalidate();
        }

        /// <summary>
        /// Moves the block so that the point where it was grabbed stays under the mouse; with
        /// clamp it stays inside the timeline's height.
        /// </summary>
        protected void MoveToCursor(Point mouse, bool clamp)
        {
            Point location = new Point(Left + mouse.X - dragStartLocationOnThis.X, Top + mouse.Y - dragStartLocationOnThis.Y);
            Location = clamp ? Timeline.ClampInsideAllowedArea(this, location) : location;
        }

        private void OnMouseReleased(object sender, MouseEventArgs e)
        {
            TimelinePanel panel = Timeline.CuePanel;
            if (resizing)
            {
                cue.SetFireDuration(cue.GetFireDuration() + panel.AbsoluteLocationToTime(Width - widthAtStartOfResizing));
            }
            else if (dragging && Timeline.choreography != null)
            {
                cue.StartTime = Math.Max(0f, panel.PixelToTime(Left));
                CueViewstate viewState = cue.ViewState;
                viewState.YCoordinate = panel.ToContentY(Top);
                viewState.TrackNr = Timeline.choreography.ChViewstate.GetTrackNr(viewState.YCoordinate);
                cue.ViewState = viewState;
            }
            resizing = dragging = false;
            CanMove = true;
            Capture = false;
            RefreshLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(isSelected ? SystemColors.Highlight : SystemColors.ControlDark);
            TextRenderer.DrawText(e.Graphics, cue.Title, Font, ClientRectangle, isSelected ? SystemColors.HighlightText : SystemColors.ControlText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cue.Changed -= RefreshLayout;
                cueContextMenu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
