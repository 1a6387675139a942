using SlimDX;
using ZalraLix.Choreography_Data_Model;

/// <summary>
/// The handle of a point front in the 3D view. Dragging it moves the front over the level
/// plane at the front's height.
/// </summary>
internal sealed class PointNode : FrontVisual
{
    public PointNode(Front front, SlimEngine.Billboard billboard)
        : base(front, billboard)
    {
    }

    public override Vector3 GetCenter()
    {
        return this.Front.StartPosition;
    }

    protected override void OnDragMove(DragContext context, System.Drawing.PointF point)
    {
        Vector3 position;
        if (context.GetMouseWorldPosition(point, context.GetLevelPlane(this.Front.StartPosition.Y), out position))
        {
            this.Front.StartPosition = position;
            this.Front.EndPosition = position;
        }
        base.OnDragMove(context, point);
    }
}
