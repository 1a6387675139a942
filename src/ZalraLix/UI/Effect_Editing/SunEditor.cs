/*
 * Provides an editing panel for a Sun effect node. It holds three linear trackbars with labels,
 * and the constructor ties each trackbar to one property of the Sun passed in through
 * ChangeBindingTo.
 */
using ZalraLix;
using ZalraLix.Effects;
using SlimDX;
using SlimDX.Direct3D9;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI.Effect_Editing {
	public class SunEditor : UserControl {
		private System.ComponentModel.IContainer components;
		private AdvancedTrackbar atStar;
		private AdvancedTrackbar atSunBrightness;
		private AdvancedTrackbar atSunsetWhiteoutMultiplier;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;

		/// <summary>
		/// Each trackbar is bound to a property of the given node, so InitializeComponent must run
		/// first to create the controls.
		/// </summary>
		public SunEditor(Sun node) {
			InitializeComponent();
			atStar.ChangeBindingTo(node, ResourceStrings.DecodeString(-412341699));
			atSunsetWhiteoutMultiplier.ChangeBindingTo(node, ResourceStrings.DecodeString(-412341554));
			atSunBrightness.ChangeBindingTo(node, ResourceStrings.DecodeString(-412318744));
		}

		/// <summary>
		/// Releases the designer container's components only on explicit disposal, then lets the
		/// base control release its handle.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each trackbar starts at its minimum. Brightness runs from 0.1 to 50, star from 0.2 to 20
		/// with one decimal place, and the whiteout multiplier from 1 to 100. All use a text box
		/// multiplicator of 1, so the stored value shows unscaled.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SunEditor));
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			atSunsetWhiteoutMultiplier = new AdvancedTrackbar();
			atSunBrightness = new AdvancedTrackbar();
			atStar = new AdvancedTrackbar();
			SuspendLayout();

			resources.ApplyResources(label1, ResourceStrings.DecodeString(-412346928));
			label1.Name = ResourceStrings.DecodeString(-412346928);

			resources.ApplyResources(label2, ResourceStrings.DecodeString(-412347375));
			label2.Name = ResourceStrings.DecodeString(-412347375);

			resources.ApplyResources(label3, ResourceStrings.DecodeString(-412347338));
			label3.Name = ResourceStrings.DecodeString(-412347338);

			resources.ApplyResources(atSunsetWhiteoutMultiplier, ResourceStrings.DecodeString(-412340788));
			atSunsetWhiteoutMultiplier.AppendString = null;
			atSunsetWhiteoutMultiplier.BackColor = System.Drawing.Color.Transparent;
			atSunsetWhiteoutMultiplier.FloatValue = 1f;
			atSunsetWhiteoutMultiplier.FormatString = string.Empty;
			atSunsetWhiteoutMultiplier.Maximum = 100f;
			atSunsetWhiteoutMultiplier.Minimum = 1f;
			atSunsetWhiteoutMultiplier.Name = ResourceStrings.DecodeString(-412340788);
			atSunsetWhiteoutMultiplier.Scale = ScaleEnum.Linear;
			atSunsetWhiteoutMultiplier.TextboxMultiplicator = 1f;

			resources.ApplyResources(atSunBrightness, ResourceStrings.DecodeString(-412346487));
			atSunBrightness.AppendString = ResourceStrings.DecodeString(-412290124);
			atSunBrightness.BackColor = System.Drawing.Color.Transparent;
			atSunBrightness.FloatValue = 0.1f;
			atSunBrightness.FormatString = string.Empty;
			atSunBrightness.Maximum = 50f;
			atSunBrightness.Minimum = 0.1f;
			atSunBrightness.Name = ResourceStrings.DecodeString(-412346487);
			atSunBrightness.Scale = ScaleEnum.Linear;
			atSunBrightness.TextboxMultiplicator = 1f;

			resources.ApplyResources(atStar, ResourceStrings.DecodeString(-412341541));
			atStar.AppendString = ResourceStrings.DecodeString(-412318404);
			atStar.BackColor = System.Drawing.Color.Transparent;
			atStar.DecimalPlaces = 1;
			atStar.FloatValue = 0.2f;
			atStar.FormatString = string.Empty;
			atStar.Maximum = 20f;
			atStar.Minimum = 0.2f;
			atStar.Name = ResourceStrings.DecodeString(-412341541);
			atStar.Scale = ScaleEnum.Linear;
			atStar.TextboxMultiplicator = 1f;

			resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			Controls.Add(label3);
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(atSunsetWhiteoutMultiplier);
			Controls.Add(atSunBrightness);
			Controls.Add(atStar);
			Name = ResourceStrings.DecodeString(-412341532);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
