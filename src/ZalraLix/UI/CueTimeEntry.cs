/*
 * A control holding one text box at (47, 23), 100 by 20 pixels, scaled by font; it does nothing
 * beyond this designer layout.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI
{
	public class CueTimeEntry : UserControl
	{
		private IContainer components;
		private MyTextbox timeTextbox;

		public CueTimeEntry()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.timeTextbox = new MyTextbox();
			this.SuspendLayout();
			this.timeTextbox.Location = new Point(47, 23);
			this.timeTextbox.Name = ResourceStrings.DecodeString(-412346007);
			this.timeTextbox.Size = new Size(100, 20);
			this.timeTextbox.TabIndex = 0;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.timeTextbox);
			this.Name = ResourceStrings.DecodeString(-412345994);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
