using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace ZalraLix.UI
{
	/// <summary>
	/// Names the program and the libraries it is built on, as their assemblies name themselves.
	/// </summary>
	public class CreditsForm : ZalraLixPopup
	{
		private TextBox textBox;

		public CreditsForm()
		{
			InitializeComponent();
			Text = GlobalSettings.GetEditionTitle();
			textBox.Text = GetCredits();
			// Clears the selection so that the text does not open highlighted.
			textBox.Select(0, 0);
		}

		private static string GetCredits()
		{
			Assembly program = Assembly.GetExecutingAssembly();
			StringBuilder text = new StringBuilder();
			text.AppendLine(GlobalSettings.GetEditionTitle() + " " + program.GetName().Version);
			object[] copyright = program.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
			if (copyright.Length > 0)
			{
				text.AppendLine(((AssemblyCopyrightAttribute)copyright[0]).Copyright);
			}
			text.AppendLine();
			foreach (AssemblyName library in program.GetReferencedAssemblies())
			{
				// Framework assemblies are left out by name, so any library whose name starts with
				// System or Microsoft is left out too.
				if (library.Name == "mscorlib" || library.Name.StartsWith("System") || library.Name.StartsWith("Microsoft"))
				{
					continue;
				}
				text.AppendLine(library.Name + " " + library.Version);
			}
			return text.ToString();
		}

		private void InitializeComponent()
		{
			textBox = new TextBox();
			SuspendLayout();
			textBox.Dock = DockStyle.Fill;
			textBox.Multiline = true;
			textBox.ReadOnly = true;
			textBox.ScrollBars = ScrollBars.Vertical;
			textBox.BackColor = SystemColors.Window;
			ClientSize = new Size(400, 300);
			Controls.Add(textBox);
			ShowIcon = false;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
