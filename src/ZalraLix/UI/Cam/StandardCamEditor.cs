/*
 * Edits a StandardCamera through bound controls: a checkbox for Invert and trackbars for
 * VerticalAngle and Distance, each bound by property name.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Camera_System;

namespace ZalraLix.UI.Cam
{
	public class StandardCamEditor : UserControl
	{
		private StandardCamera camera;
		private IContainer components;
		private AdvancedTrackbar verticalAngleTrackbar;
		private Label firstLabel;
		private MyCheckbox invertCheckbox;
		private AdvancedTrackbar distanceTrackbar;
		private Label secondLabel;

		public StandardCamEditor(StandardCamera cam)
		{
			camera = cam;
			InitializeComponent();
			// The controls exist only after InitializeComponent, so the bindings follow it.
			invertCheckbox.ChangeBindingTo(cam, "Invert");
			verticalAngleTrackbar.ChangeBindingTo(cam, "VerticalAngle");
			distanceTrackbar.ChangeBindingTo(cam, "Distance");
			verticalAngleTrackbar.ValueChanged += this.OnVerticalAngleChanged;
		}

		private void OnVerticalAngleChanged() { }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Distance is set to a linear range from 3 to 1000 that starts at 3, and vertical angle to
		/// a linear range from 10 to 1100 that starts at 50.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(StandardCamEditor));
			this.firstLabel = new Label();
			this.secondLabel = new Label();
			this.distanceTrackbar = new AdvancedTrackbar();
			this.invertCheckbox = new MyCheckbox();
			this.verticalAngleTrackbar = new AdvancedTrackbar();
			this.SuspendLayout();
			resources.ApplyResources(this.firstLabel, ResourceStrings.DecodeString(-412346928));
			this.firstLabel.Name = ResourceStrings.DecodeString(-412346928);
			resources.ApplyResources(this.secondLabel, ResourceStrings.DecodeString(-412347375));
			this.secondLabel.Name = ResourceStrings.DecodeString(-412347375);
			resources.ApplyResources(this.distanceTrackbar, ResourceStrings.DecodeString(-412344945));
			this.distanceTrackbar.AppendString = ResourceStrings.DecodeString(-412318404);
			this.distanceTrackbar.BackColor = Color.Transparent;
			this.distanceTrackbar.FloatValue = 3f;
			this.distanceTrackbar.FormatString = string.Empty;
			this.distanceTrackbar.Maximum = 1000f;
			this.distanceTrackbar.Minimum = 3f;
			this.distanceTrackbar.Name = ResourceStrings.DecodeString(-412344945);
			this.distanceTrackbar.Scale = ScaleEnum.Linear;
			this.distanceTrackbar.TextboxMultiplicator = 1f;
			resources.ApplyResources(this.invertCheckbox, ResourceStrings.DecodeString(-412344936));
			this.invertCheckbox.Name = ResourceStrings.DecodeString(-412344936);
			this.invertCheckbox.UseVisualStyleBackColor = true;
			resources.ApplyResources(this.verticalAngleTrackbar, ResourceStrings.DecodeString(-412344925));
			this.verticalAngleTrackbar.AppendString = ResourceStrings.DecodeString(-412318404);
			this.verticalAngleTrackbar.BackColor = Color.Transparent;
			this.verticalAngleTrackbar.FloatValue = 50f;
			this.verticalAngleTrackbar.FormatString = string.Empty;
			this.verticalAngleTrackbar.Maximum = 1100f;
			this.verticalAngleTrackbar.Minimum = 10f;
			this.verticalAngleTrackbar.Name = ResourceStrings.DecodeString(-412344925);
			this.verticalAngleTrackbar.Scale = ScaleEnum.Linear;
			this.verticalAngleTrackbar.TextboxMultiplicator = 1f;
			resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
			this.AutoScaleMode = AutoScaleMode.None;
			this.Controls.Add(this.secondLabel);
			this.Controls.Add(this.distanceTrackbar);
			this.Controls.Add(this.invertCheckbox);
			this.Controls.Add(this.firstLabel);
			this.Controls.Add(this.verticalAngleTrackbar);
			this.Name = ResourceStrings.DecodeString(-412345270);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
