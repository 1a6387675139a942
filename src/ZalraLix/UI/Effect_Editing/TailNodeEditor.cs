/*
 * Provides an editing panel for a Tail node, made of trackbars, two checkboxes and a burn colour
 * selector. InitializeComponent creates the controls and sets their ranges, scaling and resources.
 * The constructor then binds each control to one property of the tail it receives. For the burn
 * helmet multiplier, AllowExceedMaximum is set before its binding call.
 */
using ZalraLix;
using ZalraLix.Effects;
using SlimDX;
using SlimDX.Direct3D9;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI.Effect_Editing {
	public class TailNodeEditor : UserControl {
		private System.ComponentModel.IContainer components;
		private AdvancedTrackbar atHeight;
		private AdvancedTrackbar atRadius;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// Ranges from 1 to 250 and shows its value in the text box unscaled.
		/// </summary>
		private AdvancedTrackbar atTailBaseLifetime;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private AdvancedTrackbar atTailScalePower;
		/// <summary>
		/// Ranges from 0 to 14 with two decimal places, next to the scale power's 0 to 15 with one.
		/// </summary>
		private AdvancedTrackbar atTailScaleVar;
		private System.Windows.Forms.Label label8;
		/// <summary>
		/// The designer gives it a range of 0.1 to 100, but the constructor lets it go past that
		/// maximum.
		/// </summary>
		private AdvancedTrackbar atBurnHelmetMultiplier;
		private MyCheckbox cbBurnHelmet;
		private System.Windows.Forms.Label label9;
		private MyCheckbox cbEmitOverExisting;
		private AdvancedTrackbar atEmissionInterval;
		private System.Windows.Forms.Label label10;
		/// <summary>
		/// Its designer range is 0.01 to 10, with NaN as its starting value.
		/// </summary>
		private AdvancedTrackbar atEmissionPower;
		private System.Windows.Forms.Label label11;
		private BurnColorSelector burnColorEditor;

		/// <summary>
		/// Binds each slider, checkbox and the colour picker to a property of the given tail, which
		/// is why InitializeComponent runs first.
		/// </summary>
		public TailNodeEditor(Tail node) {
			InitializeComponent();

			atHeight.ChangeBindingTo(node, ResourceStrings.DecodeString(-412341598));
			atRadius.ChangeBindingTo(node, ResourceStrings.DecodeString(-412341582));
			atTailBaseLifetime.ChangeBindingTo(node, ResourceStrings.DecodeString(-412338876));
			// The colour picker uses ChangeDataBindingTo rather than ChangeBindingTo, unlike the
			// trackbars.
			burnColorEditor.ChangeDataBindingTo(node, ResourceStrings.DecodeString(-412342953));
			atTailScalePower.ChangeBindingTo(node, ResourceStrings.DecodeString(-412338858));
			atTailScaleVar.ChangeBindingTo(node, ResourceStrings.DecodeString(-412338838));
			cbBurnHelmet.ChangeBindingTo(node, ResourceStrings.DecodeString(-412342933));
			// Set before binding, so a stored burn helmet multiplier above the 100 slider maximum
			// is loaded unclamped.
			atBurnHelmetMultiplier.AllowExceedMaximum = true;
			atBurnHelmetMultiplier.ChangeBindingTo(node, ResourceStrings.DecodeString(-412342089));
			cbEmitOverExisting.ChangeBindingTo(node, ResourceStrings.DecodeString(-412338847));
			atEmissionInterval.ChangeBindingTo(node, ResourceStrings.DecodeString(-412338829));
			atEmissionPower.ChangeBindingTo(node, ResourceStrings.DecodeString(-412338941));
		}

		/// <summary>
		/// Disposes the designer container only on explicit disposal, then hands off to the base
		/// control.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Radius, height, emission interval and emission power set TextboxMultiplicator to 100, so
		/// a stored 0.25 shows as 25 in the text box, and a radius or height of 1 shows as 100.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TailNodeEditor));
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			label7 = new System.Windows.Forms.Label();
			label8 = new System.Windows.Forms.Label();
			atTailScaleVar = new AdvancedTrackbar();
			atTailScalePower = new AdvancedTrackbar();
			atTailBaseLifetime = new AdvancedTrackbar();
			atRadius = new AdvancedTrackbar();
			atHeight = new AdvancedTrackbar();
			atBurnHelmetMultiplier = new AdvancedTrackbar();
			cbBurnHelmet = new MyCheckbox();
			label9 = new System.Windows.Forms.Label();
			cbEmitOverExisting = new MyCheckbox();
			atEmissionInterval = new AdvancedTrackbar();
			label10 = new System.Windows.Forms.Label();
			atEmissionPower = new AdvancedTrackbar();
			label11 = new System.Windows.Forms.Label();
			burnColorEditor = new BurnColorSelector();
			SuspendLayout();

			resources.ApplyResources(label1, ResourceStrings.DecodeString(-412346928));
			label1.Name = ResourceStrings.DecodeString(-412346928);

			resources.ApplyResources(label2, ResourceStrings.DecodeString(-412347375));
			label2.Name = ResourceStrings.DecodeString(-412347375);

			resources.ApplyResources(label3, ResourceStrings.DecodeString(-412347338));
			label3.Name = ResourceStrings.DecodeString(-412347338);

			resources.ApplyResources(label4, ResourceStrings.DecodeString(-412346599));
			label4.Name = ResourceStrings.DecodeString(-412346599);

			resources.ApplyResources(label5, ResourceStrings.DecodeString(-412341497));
			label5.Name = ResourceStrings.DecodeString(-412341497);

			resources.ApplyResources(label6, ResourceStrings.DecodeString(-412341480));
			label6.Name = ResourceStrings.DecodeString(-412341480);

			resources.ApplyResources(label7, ResourceStrings.DecodeString(-412341459));
			label7.Name = ResourceStrings.DecodeString(-412341459);

			resources.ApplyResources(label8, ResourceStrings.DecodeString(-412341307));
			label8.Name = ResourceStrings.DecodeString(-412341307);

			resources.ApplyResources(atTailScaleVar, ResourceStrings.DecodeString(-412338900));
			atTailScaleVar.AppendString = null;
			atTailScaleVar.BackColor = System.Drawing.Color.Transparent;
			atTailScaleVar.DecimalPlaces = 2;
			atTailScaleVar.FloatValue = 0f;
			atTailScaleVar.FormatString = string.Empty;
			atTailScaleVar.Maximum = 14f;
			atTailScaleVar.Minimum = 0f;
			atTailScaleVar.Name = ResourceStrings.DecodeString(-412338900);
			atTailScaleVar.Scale = ScaleEnum.Linear;
			atTailScaleVar.TextboxMultiplicator = 1f;

			resources.ApplyResources(atTailScalePower, ResourceStrings.DecodeString(-412344103));
			atTailScalePower.AppendString = null;
			atTailScalePower.BackColor = System.Drawing.Color.Transparent;
			atTailScalePower.DecimalPlaces = 1;
			atTailScalePower.FloatValue = 0f;
			atTailScalePower.FormatString = string.Empty;
			atTailScalePower.Maximum = 15f;
			atTailScalePower.Minimum = 0f;
			atTailScalePower.Name = ResourceStrings.DecodeString(-412344103);
			atTailScalePower.Scale = ScaleEnum.Linear;
			atTailScalePower.TextboxMultiplicator = 1f;

			resources.ApplyResources(atTailBaseLifetime, ResourceStrings.DecodeString(-412338911));
			atTailBaseLifetime.AppendString = null;
			atTailBaseLifetime.BackColor = System.Drawing.Color.Transparent;
			atTailBaseLifetime.FloatValue = 1f;
			atTailBaseLifetime.FormatString = string.Empty;
			atTailBaseLifetime.Maximum = 250f;
			atTailBaseLifetime.Minimum = 1f;
			atTailBaseLifetime.Name = ResourceStrings.DecodeString(-412338911);
			atTailBaseLifetime.Scale = ScaleEnum.Linear;
			atTailBaseLifetime.TextboxMultiplicator = 1f;

			resources.ApplyResources(atRadius, ResourceStrings.DecodeString(-412338741));
			atRadius.AppendString = ResourceStrings.DecodeString(-412342669);
			atRadius.BackColor = System.Drawing.Color.Transparent;
			atRadius.FloatValue = 0f;
			atRadius.FormatString = string.Empty;
			atRadius.Maximum = 1f;
			atRadius.Minimum = 0f;
			atRadius.Name = ResourceStrings.DecodeString(-412338741);
			atRadius.Scale = ScaleEnum.Linear;
			atRadius.TextboxMultiplicator = 100f;

			resources.ApplyResources(atHeight, ResourceStrings.DecodeString(-412338727));
			atHeight.AppendString = ResourceStrings.DecodeString(-412342669);
			atHeight.BackColor = System.Drawing.Color.Transparent;
			atHeight.FloatValue = 0f;
			atHeight.FormatString = string.Empty;
			atHeight.Maximum = 1f;
			atHeight.Minimum = 0f;
			atHeight.Name = ResourceStrings.DecodeString(-412338727);
			atHeight.Scale = ScaleEnum.Linear;
			atHeight.TextboxMultiplicator = 100f;

			atBurnHelmetMultiplier.AppendString = null;
			atBurnHelmetMultiplier.BackColor = System.Drawing.Color.Transparent;
			atBurnHelmetMultiplier.DecimalPlaces = 1;
			atBurnHelmetMultiplier.FloatValue = 0.1f;
			atBurnHelmetMultiplier.FormatString = string.Empty;
			resources.ApplyResources(atBurnHelmetMultiplier, ResourceStrings.DecodeString(-412342984));
			atBurnHelmetMultiplier.Maximum = 100f;
			atBurnHelmetMultiplier.Minimum = 0.1f;
			atBurnHelmetMultiplier.Name = ResourceStrings.DecodeString(-412342984);
			atBurnHelmetMultiplier.Scale = ScaleEnum.Linear;
			atBurnHelmetMultiplier.TextboxMultiplicator = 1f;

			resources.ApplyResources(cbBurnHelmet, ResourceStrings.DecodeString(-412342822));
			cbBurnHelmet.Name = ResourceStrings.DecodeString(-412342822);
			cbBurnHelmet.UseVisualStyleBackColor = true;

			resources.ApplyResources(label9, ResourceStrings.DecodeString(-412343019));
			label9.Name = ResourceStrings.DecodeString(-412343019);

			resources.ApplyResources(cbEmitOverExisting, ResourceStrings.DecodeString(-412338715));
			cbEmitOverExisting.Name = ResourceStrings.DecodeString(-412338715);
			cbEmitOverExisting.UseVisualStyleBackColor = true;

			atEmissionInterval.AppendString = ResourceStrings.DecodeString(-412342669);
			atEmissionInterval.BackColor = System.Drawing.Color.Transparent;
			atEmissionInterval.FloatValue = 0f;
			atEmissionInterval.FormatString = string.Empty;
			resources.ApplyResources(atEmissionInterval, ResourceStrings.DecodeString(-412338801));
			atEmissionInterval.Maximum = 4f;
			atEmissionInterval.Minimum = 0f;
			atEmissionInterval.Name = ResourceStrings.DecodeString(-412338801);
			atEmissionInterval.Scale = ScaleEnum.Linear;
			atEmissionInterval.TextboxMultiplicator = 100f;

			resources.ApplyResources(label10, ResourceStrings.DecodeString(-412341442));
			label10.Name = ResourceStrings.DecodeString(-412341442);

			resources.ApplyResources(atEmissionPower, ResourceStrings.DecodeString(-412338785));
			atEmissionPower.AppendString = ResourceStrings.DecodeString(-412342669);
			atEmissionPower.BackColor = System.Drawing.Color.Transparent;
			atEmissionPower.FloatValue = float.NaN;
			atEmissionPower.FormatString = string.Empty;
			atEmissionPower.Maximum = 10f;
			atEmissionPower.Minimum = 0.01f;
			atEmissionPower.Name = ResourceStrings.DecodeString(-412338785);
			atEmissionPower.Scale = ScaleEnum.Linear;
			atEmissionPower.TextboxMultiplicator = 100f;

			resources.ApplyResources(label11, ResourceStrings.DecodeString(-412341453));
			label11.Name = ResourceStrings.DecodeString(-412341453);

			resources.ApplyResources(burnColorEditor, ResourceStrings.DecodeString(-412341147));
			burnColorEditor.Name = ResourceStrings.DecodeString(-412341147);

			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			Controls.Add(burnColorEditor);
			Controls.Add(label11);
			Controls.Add(atEmissionPower);
			Controls.Add(label10);
			Controls.Add(atEmissionInterval);
			Controls.Add(cbEmitOverExisting);
			Controls.Add(label9);
			Controls.Add(atBurnHelmetMultiplier);
			Controls.Add(cbBurnHelmet);
			Controls.Add(label8);
			Controls.Add(atTailScaleVar);
			Controls.Add(atTailScalePower);
			Controls.Add(label7);
			Controls.Add(label6);
			Controls.Add(atTailBaseLifetime);
			Controls.Add(label5);
			Controls.Add(label4);
			Controls.Add(label3);
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(atRadius);
			Controls.Add(atHeight);
			Name = ResourceStrings.DecodeString(-412338772);
			resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
