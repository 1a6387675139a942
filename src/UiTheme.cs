using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The look of the program's own controls: their text in the system's control text colour.
/// Backgrounds and fonts stay as each control sets them.
/// </summary>
internal static class UiTheme
{
	/// <summary>
	/// Gives the control and every control inside it the theme's text colour.
	/// </summary>
	public static void Apply(Control control)
	{
		control.ForeColor = SystemColors.ControlText;
		foreach (Control child in control.Controls)
		{
			Apply(child);
		}
	}
}
