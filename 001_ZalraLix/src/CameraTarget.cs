using System.Windows.Forms;

/// <summary>
/// Supplies the control, owner form and show host that a camera is bound to.
/// </summary>
internal interface CameraTarget
{
	Control GetControl();

	Form GetOwnerForm();

	FireworkShow GetFormHost();
}
