/*
 * Draws a choreography front as a non-interactive billboard stretched between the front's start
 * and end points, labelled with its name. UpdateState must run before drawing. It caches the
 * view-projection matrix that GetScale uses, and it picks the label colour from whichever
 * alignable front is hovered. RenderBillboard calls the base draw twice, with twist 0 and then a
 * quarter turn; GetRotation builds its matrix from the current twist. Hit-testing switches to a
 * screen-distance check around the centre when the front is nearly a point.
 */
using System;
using SlimDX;
using System.Linq.Bridge;
using System.Collections.Generic;
using SlimDX.Direct3D9;

internal sealed class FrontSegment : FrontVisual
{
    private SlimDX.Plane dragPlane;

    private float cameraDistance;

    private SlimDX.Matrix viewProjection;

    private SlimDX.Matrix view;

    private System.Drawing.Color labelColor;
    /// <summary>
    /// RenderBillboard sets this before each of its two base draws, and GetRotation builds the
    /// rotation from it.
    /// </summary>
    private float twist;

    /// <summary>
    /// Fronts checked for hover in UpdateState. The first hovered one lends its colour to this
    /// segment's label.
    /// </summary>
    private readonly System.Collections.Generic.List<FrontVisual> alignableFronts;

    private readonly SlimDX.Vector2 labelOffset;

    public FrontSegment(ZalraLix.Choreography_Data_Model.Front editingFront,
        SlimEngine.Billboard fontBillboard, System.Collections.Generic.List<FrontVisual> alignableFronts, SlimDX.Vector2 messagePosition)
        : base(editingFront, fontBillboard)
    {
        this.normalColor = System.Drawing.Color.FromArgb(240, 240, 240);
        this.selectedColor = System.Drawing.Color.White;
        this.alignableFronts = alignableFronts;
        this.labelOffset = messagePosition;
    }

    #region Existing Methods.

    private bool showLabel = true;

    private string labelSuffix = string.Empty;

    public override bool IsInteractive()
    {
        return false;
    }

    public override System.Drawing.Color GetCurrentColor()
    {
        if (this.isHighlighted)
        {
            return System.Drawing.Color.CornflowerBlue;
        }

        return base.GetCurrentColor();
    }

    protected override void RenderBillboard(BillboardHandle.LabelWriter writer)
    {
        this.twist = 0.0F;
        base.RenderBillboard(writer);
        // The second draw uses a twist of pi/2, a quarter turn about the front's own axis relative
        // to the first.
        this.twist = (float)Math.PI / 2;
        base.RenderBillboard(writer);

        if (this.showLabel)
        {
            // The label runs from the start to the end position, uses labelOffset, and takes the
            // colour chosen in UpdateState.
            writer.Draw(this.Front.Name + this.labelSuffix,
                        this.Front.StartPosition,
                        this.Front.EndPosition,
                        this.labelColor,
                        this.labelOffset,
                        this);
        }
    }

    public override void UpdateState(DragContext context)
    {
        this.dragPlane = context.PlaneNoBillboardMovement;

        // These values are cached for the drawing calls that follow. GetScale reads
        // viewProjection.
        this.cameraDistance = (context.Renderer.CurrentCamera.Position - this.GetCenter()).Length();
        this.viewProjection = context.Renderer.View * context.Renderer.Projection;
        this.view = context.Renderer.View;
        this.showLabel = context.Options.ShowLabels;

        var fronts = this.alignableFronts;
        // The first hovered front in list order wins. If none is hovered, the label is light gray.
        var x = fronts.FirstOrDefault(front => front.IsHovered());

        if (x != null)
        {
            this.labelColor = x.GetCurrentColor();
        }
        else
        {
            this.labelColor = System.Drawing.Color.LightGray;
        }

        base.UpdateState(context);
    }

    protected override SlimDX.Plane GetHitPlane(DragContext context)
    {
        return this.Front.Plane;
    }

    public override bool HitTest(System.Drawing.PointF ptf, DragContext w, out float distance)
    {
        var xx = this.Front.StartPosition - this.Front.EndPosition;
        // A front shorter than 0.2 units is tested as a point: it is a hit when the mouse is
        // within 10 screen units of the projected centre. distance is still set, to the world
        // distance between the centre and the point where the mouse meets the front's plane.
        if (xx.Length() < 0.2)
        {
            var center = (this.Front.StartPosition + this.Front.EndPosition) / 2.0F;

            var screenPosition = w.WorldToScreen(center);
            SlimDX.Vector3 planePoint;
            w.GetMouseWorldPosition(ptf, this.Front.Plane, out planePoint);

            distance = (planePoint - center).Length();
            if (ZalraLix.ExtensionMethodsShared.DistanceTo(screenPosition, w.MousePosition) < 10.0F)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return base.HitTest(ptf, w, out distance);
        }
    }

    protected override void OnActiveInput(DragContext context)
    {
        // Makes this segment the selection's anchor before the base input handling runs.
        context.Selection.SetAnchor(this);
        base.OnActiveInput(context);
    }

    #endregion

    #region SlimObj Interface Implementation

    public override SlimDX.Vector3 GetCenter()
    {
        return (this.Front.StartPosition + this.Front.EndPosition) * .50F;
    }

    /// <summary>
    /// Method to return a matrix given a twist value.
    /// </summary>
    /// <param name="twist">Twist around the front's own axis.</param>
    protected SlimDX.Matrix BuildTransform(float twist)
    {
        // xzHeading is the horizontal length of start-to-end, thetaHeading is the negated yaw
        // shifted by pi, and xyHeading is the negated pitch. A delta of (1, 0, 0) gives yaw -pi
        // and pitch 0. A delta of (0, 1, 0) gives yaw -pi and pitch -pi/2.
        var positionDelta = this.Front.EndPosition - this.Front.StartPosition;
        var xzHeading = (float)Math.Sqrt((positionDelta.X * positionDelta.X) + (positionDelta.Z * positionDelta.Z));
        var thetaHeading = (float)-Math.Atan2(positionDelta.Z, positionDelta.X) - (float)Math.PI;
        var xyHeading = (float)-Math.Atan2(positionDelta.Y, xzHeading);

        // In SlimDX row-vector order, the turn about X (pi/2 plus twist) applies first, then the
        // pitch about Z, then the yaw about Y.
        var m = SlimDX.Matrix.RotationX((float)Math.PI / 2 + twist)
  * SlimDX.Matrix.RotationZ(xyHeading) * SlimDX.Matrix.RotationY(thetaHeading);

        return m;
    }

    protected override SlimDX.Matrix GetRotation()
    {
        return this.BuildTransform(this.twist);
    }

    /// <summary>
    /// Length of the front.
    /// </summary>
    /// <returns></returns>
    private float GetLength()
    {
        var vector3_0 = this.Front.StartPosition - this.Front.EndPosition;
        return vector3_0.Length();
    }

    public override SlimDX.Vector3 GetScale()
    {
        var worldPos = this.GetCenter();
        // Projects the centre and a point 10 units along the rotated Y axis. num is the distance
        // between the two after the view-projection transform.
        var point2 = this.GetCenter() + SlimDX.Vector3.TransformCoordinate(new SlimDX.Vector3(0.0F, 10.0F, 0.0F), this.GetRotation());
        var num = (SlimDX.Vector3.TransformCoordinate(worldPos, this.viewProjection)
            - SlimDX.Vector3.TransformCoordinate(point2, this.viewProjection)).Length();
        // The X scale is the front's length. The Y scale is 1.5/num, so if zooming in doubles num,
        // the Y scale halves.
        return new SlimDX.Vector3(this.GetLength(), 1.5F / num, 1.0F);
    }

    #endregion

    #region Disposal

    public override void Dispose()
    {
        base.Dispose();
    }

    #endregion
}
