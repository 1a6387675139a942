using System.Windows.Forms;

/// <summary>
/// Supplies the render control and show that a camera is bound to.
/// </summary>
internal interface CameraTarget
{
	Control GetRenderControl();

	FireworkShow GetShow();
}
