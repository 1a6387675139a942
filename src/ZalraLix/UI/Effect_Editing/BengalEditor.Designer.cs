using System.Windows.Forms;

namespace ZalraLix.UI.Effect_Editing
{
	partial class BengalEditor
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BengalEditor));
			this.burnColorSelector = new BurnColorSelector();
			this.trackbarChants = new AdvancedTrackbar();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.trackbarTimescale = new AdvancedTrackbar();
			this.cboxStarMatches = new MyCheckbox();
			this.SuspendLayout();
			// 
			// burnColorSelector
			// 
			resources.ApplyResources(this.burnColorSelector, "burnColorSelector");
			this.burnColorSelector.Name = "burnColorSelector";
			// 
			// trackbarChants
			// 
			resources.ApplyResources(this.trackbarChants, "trackbarChants");
			this.trackbarChants.AppendString = null;
			this.trackbarChants.BackColor = System.Drawing.Color.Transparent;
			this.trackbarChants.FloatValue = 0f;
			this.trackbarChants.FormatString = string.Empty;
			this.trackbarChants.Maximum = 100f;
			this.trackbarChants.Minimum = 0f;
			this.trackbarChants.Name = "trackbarChants";
			this.trackbarChants.Scale = ScaleEnum.Linear;
			this.trackbarChants.TextboxMultiplicator = 1f;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// trackbarTimescale
			// 
			resources.ApplyResources(this.trackbarTimescale, "trackbarTimescale");
			this.trackbarTimescale.AppendString = null;
			this.trackbarTimescale.BackColor = System.Drawing.Color.Transparent;
			this.trackbarTimescale.DecimalPlaces = 1;
			this.trackbarTimescale.FloatValue = 0.1f;
			this.trackbarTimescale.FormatString = string.Empty;
			this.trackbarTimescale.Maximum = 100f;
			this.trackbarTimescale.Minimum = 0.1f;
			this.trackbarTimescale.Name = "trackbarTimescale";
			this.trackbarTimescale.Scale = ScaleEnum.Linear;
			this.trackbarTimescale.TextboxMultiplicator = 1f;
			// 
			// cboxStarMatches
			// 
			resources.ApplyResources(this.cboxStarMatches, "cboxStarMatches");
			this.cboxStarMatches.Name = "cboxStarMatches";
			this.cboxStarMatches.UseVisualStyleBackColor = true;
			// 
			// BengalEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.label5);
			this.Controls.Add(this.trackbarTimescale);
			this.Controls.Add(this.cboxStarMatches);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.trackbarChants);
			this.Controls.Add(this.burnColorSelector);
			this.Name = "BengalEditor";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private BurnColorSelector burnColorSelector;
		private AdvancedTrackbar trackbarChants;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		private AdvancedTrackbar trackbarTimescale;
		private MyCheckbox cboxStarMatches;
	}
}
