using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI
{
	/// <summary>
	/// A window showing a text, such as a list of errors, that can be selected and copied.
	/// </summary>
	public class LogOutput : Form
	{
		private TextBox textBox;

		public LogOutput(string title, string text)
		{
			InitializeComponent();
			Text = string.IsNullOrEmpty(title) ? GlobalSettings.GetEditionTitle() : title;
			textBox.Text = text;
			textBox.Select(0, 0);
		}

		/// <summary>
		/// Shows the text without waiting for the window to be closed.
		/// </summary>
		public static void Show(string title, string text)
		{
			new LogOutput(title, text).Show();
		}

		private void InitializeComponent()
		{
			textBox = new TextBox();
			SuspendLayout();
			textBox.Dock = DockStyle.Fill;
			textBox.Multiline = true;
			textBox.ReadOnly = true;
			textBox.ScrollBars = ScrollBars.Both;
			textBox.WordWrap = false;
			textBox.BackColor = SystemColors.Window;
			ClientSize = new Size(640, 400);
			Controls.Add(textBox);
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
