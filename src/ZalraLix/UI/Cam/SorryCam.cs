/*
 * Shows a resource message, completed with the given subject, beside a hand-cursor picture that
 * has normal and hover images.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix;

namespace ZalraLix.UI.Cam
{
	public class SorryCam : UserControl
	{
		private IContainer components;
		private Label messageLabel;
		private InteractiveControl pictureButton;

		public SorryCam(string forWhat)
		{
			InitializeComponent();
			// Appends to the text loaded by InitializeComponent, so this must come after that
			// call.
			messageLabel.Text += forWhat + ".";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SorryCam));
			this.messageLabel = new Label();
			this.pictureButton = new InteractiveControl();
			((ISupportInitialize)this.pictureButton).BeginInit();
			this.SuspendLayout();
			resources.ApplyResources(this.messageLabel, ResourceStrings.DecodeString(-412346928));
			this.messageLabel.Name = ResourceStrings.DecodeString(-412346928);
			resources.ApplyResources(this.pictureButton, ResourceStrings.DecodeString(-412344966));
			this.pictureButton.BackColor = Color.Transparent;
			this.pictureButton.Cursor = Cursors.Hand;
			this.pictureButton.SetHoverImage((Image)resources.GetObject(ResourceStrings.DecodeString(-412345082)));
			this.pictureButton.Name = ResourceStrings.DecodeString(-412344966);
			this.pictureButton.SetNormalImage((Image)resources.GetObject(ResourceStrings.DecodeString(-412345047)));
			this.pictureButton.TabStop = false;
			resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.pictureButton);
			this.Controls.Add(this.messageLabel);
			this.Name = ResourceStrings.DecodeString(-412344887);
			((ISupportInitialize)this.pictureButton).EndInit();
			this.ResumeLayout(false);
		}
	}
}
