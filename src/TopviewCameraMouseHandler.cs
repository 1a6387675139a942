/*
 * Moves a top view camera with the mouse: a middle-button drag pans it across the ground plane at
 * a speed scaled by its height, and the wheel raises or lowers it.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalraLix.Camera_System;
using SlimDX;

/// <summary>
/// Pans and zooms a top view camera with the mouse.
/// </summary>
internal sealed class TopviewCameraMouseHandler : ViewportMouseController
{
    private Point lastLocation;
    private readonly TopviewCamera camera;

    public TopviewCameraMouseHandler(CameraTarget target, TopviewCamera camera)
        : base(target)
    {
        this.camera = camera;
    }

    protected override void OnMouseDown(object sender, MouseEventArgs e)
    {
        MouseTarget.Focus();
    }

    protected override void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Middle)
        {
            Point delta = new Point(e.Location.X - lastLocation.X, e.Location.Y - lastLocation.Y);
            // The pan scales with Center.Y, so at height 140 one pixel moves one unit.
            // lastLocation is updated on every move, so a drag starts from the last position seen.
            camera.Translate(new Vector3(-delta.X, 0f, delta.Y) * (camera.Center.Y / 140f));
        }
        lastLocation = e.Location;
    }

    protected override void OnMouseWheel(object sender, MouseEventArgs e)
    {
        // Integer math makes each 120-unit wheel notch worth 10 units, and a positive delta lowers
        // the camera.
        camera.Translate(new Vector3(0f, (float)(-10 * e.Delta / 120), 0f));
        base.OnMouseWheel(sender, e);
    }
}
