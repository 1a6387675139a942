/*
 * Shows a form whose menu sits in the top panel of a tool strip container and whose button fills
 * the content panel. Clicking the button clears the form's controls, adds a new fill button, then
 * re-adds the same menu docked to the top.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI
{
	/// <summary>
	/// A form with a menu in a tool strip container and a button that fills the form.
	/// </summary>
	public class DockTest : Form
	{
		private IContainer components;
		private MenuStrip menuStrip;
		private ToolStripMenuItem menuItem;
		private Button fillButton;
		private ToolStripContainer toolStripContainer;

		public DockTest()
		{
			InitializeComponent();
		}

		private void fillButton_Click(object sender, EventArgs e)
		{
			// The menu is kept in a local because Controls.Clear removes it from the form.
			MenuStrip menu = MainMenuStrip;
			Controls.Clear();
			Controls.Add(new Button { Dock = DockStyle.Fill });
			// The menu is added after the fill button so docking places it on top and the button
			// fills the rest.
			menu.Dock = DockStyle.Top;
			Controls.Add(menu);
			// Re-assigned so the form's main menu is the strip now hosted directly on the form,
			// not inside the cleared container.
			MainMenuStrip = menu;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.menuStrip = new MenuStrip();
			this.menuItem = new ToolStripMenuItem();
			this.fillButton = new Button();
			this.toolStripContainer = new ToolStripContainer();
			this.menuStrip.SuspendLayout();
			this.toolStripContainer.ContentPanel.SuspendLayout();
			this.toolStripContainer.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer.SuspendLayout();
			this.SuspendLayout();
			this.menuStrip.Dock = DockStyle.None;
			this.menuStrip.Items.AddRange(new ToolStripItem[] { this.menuItem });
			this.menuStrip.Location = new Point(0, 0);
			this.menuStrip.Name = ResourceStrings.DecodeString(-412292002);
			this.menuStrip.Size = new Size(966, 24);
			this.menuStrip.TabIndex = 0;
			this.menuStrip.Text = ResourceStrings.DecodeString(-412292002);
			this.menuItem.Name = ResourceStrings.DecodeString(-412345778);
			this.menuItem.Size = new Size(87, 20);
			this.menuItem.Text = ResourceStrings.DecodeString(-412345745);
			this.fillButton.Dock = DockStyle.Fill;
			this.fillButton.Location = new Point(0, 0);
			this.fillButton.Name = ResourceStrings.DecodeString(-412329888);
			this.fillButton.Size = new Size(966, 325);
			this.fillButton.TabIndex = 1;
			this.fillButton.Text = ResourceStrings.DecodeString(-412329888);
			this.fillButton.UseVisualStyleBackColor = true;
			this.fillButton.Click += this.fillButton_Click;
			this.toolStripContainer.ContentPanel.AutoScroll = true;
			this.toolStripContainer.ContentPanel.Controls.Add(this.fillButton);
			this.toolStripContainer.ContentPanel.Size = new Size(966, 325);
			this.toolStripContainer.Dock = DockStyle.Fill;
			this.toolStripContainer.Location = new Point(0, 0);
			this.toolStripContainer.Name = ResourceStrings.DecodeString(-412295854);
			this.toolStripContainer.Size = new Size(966, 349);
			this.toolStripContainer.TabIndex = 2;
			this.toolStripContainer.Text = ResourceStrings.DecodeString(-412295854);
			this.toolStripContainer.TopToolStripPanel.Controls.Add(this.menuStrip);
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(966, 349);
			this.Controls.Add(this.toolStripContainer);
			this.MainMenuStrip = this.menuStrip;
			this.Name = ResourceStrings.DecodeString(-412345732);
			this.Text = ResourceStrings.DecodeString(-412345732);
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.toolStripContainer.ContentPanel.ResumeLayout(false);
			this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer.TopToolStripPanel.PerformLayout();
			this.toolStripContainer.ResumeLayout(false);
			this.toolStripContainer.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
