/*
 * Timeline cue control that either resizes the cue from a handle at its right edge or drags it,
 * forwarding mouse events to the owning editor. OnMouseDown decides which mode a left press starts
 * and records the press point. OnMouseMove then applies the resize, or starts and continues the
 * drag.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ZalraLix;

//Cue control on the timeline whose duration can be changed by dragging its right edge
internal sealed class ResizableCueControl:PageCaching_Placeholder
{
    private Point _xpoint;
    private bool _hasmouseovered;
    public ResizableCueControl(TimelineEditor editor,Cue c,bool isMain):base(editor,c) {
        SetSelected(isMain);
    }
    protected override void OnMouseDown (object sender,MouseEventArgs e) {
        if (e.Button==MouseButtons.Left) {
            // A press within resizeHandleWidth of the right edge starts a resize only if the cue
            // allows duration changes; dragging is disabled while it lasts, and the width at press
            // time is kept.
            if (e.Location.X > Width - resizeHandleWidth && GetCue().CanChangeDuration) {
                isResizing=true;
                Capture=true;
                SetDragAllowed(false);
                resizeStartPoint=e.Location;
                resizeOffset=Width;
            } else {
                _xpoint=e.Location;
            }
            if (GetEditor()!=null) {
                GetEditor().OnContentMouseDown(this,e);
            }
        }
        else if (e.Button==MouseButtons.Right && contextMenu.Items.Count > 0) {
            contextMenu.Show(this,e.Location);
        }
    }
    protected override void OnMouseMove (object sender,MouseEventArgs e) {
        Point locpoint=e.Location;
        // Reads as (near the edge and resizable) or already resizing, so the resize cursor stays
        // while the mouse moves past the edge.
        if (locpoint.X > Width - resizeHandleWidth && GetCue().CanChangeDuration || isResizing) {
            Cursor=Cursors.SizeWE;
        } else {
            Cursor=Cursors.Default;
        }
        if (isResizing) {
            // Example: width 80, press at x 78 and mouse at x 100 give 80 + 22 = 102, never less
            // than minWidth.
            int w=resizeOffset + e.Location.X - resizeStartPoint.X;
            w=Math.Max(w,minWidth);
            ResizeTo(new Size(w,Size.Height));
        }
        else
        if (!IsDragging() && e.Location!=_xpoint && Control.MouseButtons.Has(MouseButtons.Left)) {
            var c=sender as Control;
            if (c != null) {
                // The press point is mapped through screen coordinates from the sender into this
                // control's client space.
                dragStartPoint=PointToClient(c.PointToScreen(_xpoint));
                SetDragging(true);
                Capture=true;
            }
        }
        if (IsDragging()) {
            MoveTo(e.Location,true);
        }
        if (GetEditor()!=null) {
            GetEditor().OnContentMouseMove(this,e);
        }
        _hasmouseovered=IsDragging();
    }
}
