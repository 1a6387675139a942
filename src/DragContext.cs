using System.Drawing;
using System.Windows.Forms;
using SlimDX;
using SlimEngine;

/// <summary>
/// What the 3D handles (fronts, firing modules) need for one frame of mouse handling: the
/// renderer and its camera, the mouse, the screen, where labels go, and who holds the drag.
/// </summary>
internal sealed class DragContext
{
    /// <summary>
    /// Remembers which handle the mouse works on, across frames.
    /// </summary>
    internal sealed class DragController
    {
        private BillboardHandle activeHandle;

        public DragController()
        {
        }

        public void SetActiveHandle(BillboardHandle handle)
        {
            activeHandle = handle;
        }

        /// <summary>
        /// The handle being dragged, or null.
        /// </summary>
        public BillboardHandle GetCapturedHandle()
        {
            if (activeHandle != null && activeHandle.IsDragging())
            {
                return activeHandle;
            }
            return null;
        }

        public bool IsIdle()
        {
            return GetCapturedHandle() == null;
        }
    }

    /// <summary>
    /// Passes handle events on to the selection of the 3D view.
    /// </summary>
    internal sealed class SelectionTarget
    {
        private readonly SelectionManager selection;

        public SelectionTarget(SelectionManager selection)
        {
            this.selection = selection;
        }

        /// <summary>
        /// A front segment under the mouse becomes the anchor for aligning fronts.
        /// </summary>
        public void SetAnchor(FrontSegment segment)
        {
            selection.SetAnchor(segment);
        }

        /// <summary>
        /// A dragged handle is the hovered one.
        /// </summary>
        public void SetHovered(BillboardHandle handle)
        {
            selection.SetHovered(handle);
        }
    }

    /// <summary>
    /// What the 3D view shows this frame.
    /// </summary>
    internal sealed class ViewOptions
    {
        /// <summary>
        /// Whether names are shown next to the handles.
        /// </summary>
        public readonly bool ShowLabels;

        public ViewOptions(bool showLabels)
        {
            ShowLabels = showLabels;
        }
    }

    public readonly Renderer Renderer;
    public readonly Point MousePosition;
    public readonly MouseButtons MouseButtons;
    public readonly bool MouseInputEnabled;
    public readonly DragController Controller;
    public readonly Size ScreenSize;
    public readonly LabelQueue Labels;
    public readonly System.Drawing.Font Font;

    /// <summary>
    /// The ground plane, in which handles move when they have no plane of their own.
    /// </summary>
    public readonly Plane PlaneNoBillboardMovement;

    public readonly SelectionTarget Selection;
    public readonly ViewOptions Options;

    public DragContext(Renderer renderer, Point mousePosition, MouseButtons mouseButtons, bool mouseInputEnabled, DragController controller,
        Size screenSize, LabelQueue labels, System.Drawing.Font font, SelectionManager selection, bool showLabels)
    {
        this.Renderer = renderer;
        this.MousePosition = mousePosition;
        this.MouseButtons = mouseButtons;
        this.MouseInputEnabled = mouseInputEnabled;
        this.Controller = controller;
        this.ScreenSize = screenSize;
        this.Labels = labels;
        this.Font = font;
        this.PlaneNoBillboardMovement = GetLevelPlane(0f);
        this.Selection = new SelectionTarget(selection);
        this.Options = new ViewOptions(showLabels);
    }

    /// <summary>
    /// Where the ray from the camera through a screen point meets the plane. Returns false
    /// when it does not.
    /// </summary>
    public bool GetMouseWorldPosition(PointF mousePosition, Plane plane, out Vector3 position)
    {
        return Gui3DUtility.MouserayPlaneIntersection(Matrix.Identity, mousePosition, plane, Renderer.Device.Viewport,
            Renderer.View * Renderer.Projection, out position);
    }

    public PointF WorldToScreen(Vector3 position)
    {
        Vector3 screen = Gui3DUtility.GetScreenCoordinatesForWorldPosition(position, Matrix.Identity, Renderer.Device.Viewport,
            Renderer.View * Renderer.Projection);
        return new PointF(screen.X, screen.Y);
    }

    /// <summary>
    /// The level plane at the given height.
    /// </summary>
    public Plane GetLevelPlane(float height)
    {
        return new Plane(new Vector3(0f, height, 0f), new Vector3(0f, 1f, 0f));
    }
}
