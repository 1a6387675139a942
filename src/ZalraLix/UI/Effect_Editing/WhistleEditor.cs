/*
 * Editing panel for a WhistleTourbillonEtc node, with a trackbar and a distribution editor each
 * bound to one of the node's properties.
 */
using ZalraLix.Effects;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI.Effect_Editing {
	public class WhistleEditor : UserControl {
		private System.ComponentModel.IContainer components;
		private AdvancedTrackbar atFrequency;
		private System.Windows.Forms.Label label1;
		private DistributionEditor distEdit;

		public WhistleEditor(WhistleTourbillonEtc node) {
			InitializeComponent();

			// Binding runs after InitializeComponent because the controls exist only from then on.
			atFrequency.ChangeBindingTo(node, ResourceStrings.DecodeString(-412313702));
			distEdit.BindTo(node, ResourceStrings.DecodeString(-412342028));
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The frequency trackbar spans 0 to 300 on a linear scale, with positions and text taken
		/// from resources.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WhistleEditor));
			atFrequency = new AdvancedTrackbar();
			label1 = new System.Windows.Forms.Label();
			distEdit = new DistributionEditor();
			SuspendLayout();

			resources.ApplyResources(atFrequency, ResourceStrings.DecodeString(-412346480));
			atFrequency.AppendString = null;
			atFrequency.BackColor = System.Drawing.Color.Transparent;
			atFrequency.FloatValue = 0f;
			atFrequency.FormatString = string.Empty;
			atFrequency.Maximum = 300f;
			atFrequency.Minimum = 0f;
			atFrequency.Name = ResourceStrings.DecodeString(-412346480);
			atFrequency.Scale = ScaleEnum.Linear;
			atFrequency.TextboxMultiplicator = 1f;

			resources.ApplyResources(label1, ResourceStrings.DecodeString(-412346928));
			label1.Name = ResourceStrings.DecodeString(-412346928);

			resources.ApplyResources(distEdit, ResourceStrings.DecodeString(-412338759));
			distEdit.Name = ResourceStrings.DecodeString(-412338759);

			resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			Controls.Add(distEdit);
			Controls.Add(label1);
			Controls.Add(atFrequency);
			Name = ResourceStrings.DecodeString(-412339115);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
