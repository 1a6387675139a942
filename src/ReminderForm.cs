using System.Drawing;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;

/// <summary>
/// Shown after the program has closed when it runs unregistered: it names the edition, whose
/// licence has not been entered. The start may give it a title of its own.
/// </summary>
sealed class ReminderForm : ZalraLixPopup
{
	private Label label;
	private Button buttonClose;

	public ReminderForm()
	{
		InitializeComponent();
		Text = GlobalSettings.GetEditionTitle();
		label.Text = GlobalSettings.GetEditionTitle();
	}

	private void InitializeComponent()
	{
		label = new Label();
		buttonClose = new Button();
		SuspendLayout();
		label.Dock = DockStyle.Fill;
		label.TextAlign = ContentAlignment.MiddleCenter;
		buttonClose.Dock = DockStyle.Bottom;
		buttonClose.DialogResult = DialogResult.OK;
		buttonClose.Text = "OK";
		AcceptButton = buttonClose;
		ClientSize = new Size(320, 120);
		Controls.Add(label);
		Controls.Add(buttonClose);
		ShowIcon = false;
		StartPosition = FormStartPosition.CenterScreen;
		ResumeLayout(false);
	}
}
