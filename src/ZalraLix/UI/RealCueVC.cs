/*
 * A timeline cue control that decides on each mouse press whether to resize or drag. A press
 * within resizeWidth of the right edge starts resizing, but only when the cue's duration can
 * change; any other press from a control starts dragging. Moves then change the width, never below
 * minimumWidth, or move the control to the cursor. Both handlers pass the event on to Timeline
 * afterwards, and a right press opens the context menu when it has items.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ZalraLix;

namespace ZalraLix.UI
{
	internal class RealCueVC : CueVC
    {
        public RealCueVC(CueTimeline timeline, Cue cue)
            : base(timeline, cue)
        {
        }

        protected override void TimelineItem_MouseDown(object sender, MouseEventArgs e)
        {
            // The resize zone is the strip at the right edge; with Width 100 and resizeWidth 5 it
            // is X > 95.
            if (e.Location.X > this.Width - resizeWidth && Cue.CanChangeDuration)
            {
                resizing = true;
                // Capturing the mouse keeps moves arriving after the cursor leaves the control.
                this.Capture = true;
                CanMove = false;
                startMousePosition = e.Location;
                widthAtStartOfResizing = this.Width;
            }
            else
            {
                Control control = sender as Control;

                if (control != null)
                {
                    // e.Location is relative to the sender, which may be a child control, so it is
                    // converted to this control's coordinates by way of screen coordinates.
                    dragStartLocationOnThis = this.PointToClient(control.PointToScreen(e.Location));

                    dragging = true;
                    this.Capture = true;
                }
            }

            if (Timeline != null)
            {
                Timeline.timeLine_MouseDown(this, e);
            }

            if (e.Button == MouseButtons.Right && cueContextMenu.Items.Count > 0)
            {
                cueContextMenu.Show(this, e.Location);
            }
        }

        protected override void TimelineItem_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.Location;

            // && binds tighter than ||, so the resize cursor shows in the zone of a resizable cue,
            // or during any resize, even outside the zone.
            if (p.X > this.Width - resizeWidth && Cue.CanChangeDuration || resizing)
            {
                Cursor = Cursors.SizeWE;
            }
            else
            {
                Cursor = Cursors.Default;
            }

            if (resizing)
            {
                // Width at press plus horizontal travel: starting at 100 with the mouse moving
                // from 98 to 130 gives 132, and the result is clamped to at least minimumWidth.
                int newWidth = widthAtStartOfResizing + (e.Location.X - startMousePosition.X);
                newWidth = Math.Max(newWidth, minimumWidth);
                Width = newWidth;
            }
            else if (dragging)
            {
                MoveToCursor(e.Location, true);
            }

            if (Timeline != null)
            {
                Timeline.timeLine_MouseMove(this, e);
            }
        }
    }
}
