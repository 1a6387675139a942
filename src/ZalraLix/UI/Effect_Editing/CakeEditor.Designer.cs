using System;
using System.Windows.Forms;

namespace ZalraLix.UI.Effect_Editing
{
	partial class CakeEditor
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CakeEditor));
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxDimension = new System.Windows.Forms.GroupBox();
			this.groupBoxTubes = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.trackbarSpread = new AdvancedTrackbar();
			this.trackbarTubes = new AdvancedTrackbar();
			this.panelCakeListView = new System.Windows.Forms.Panel();
			this.cboxFireworkChoice = new ZalraLixShared.UI.ActionCombobox();
			this.trackbarInterval = new AdvancedTrackbar();
			this.groupBoxTubes.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.toolTip1.SetToolTip(this.button1, resources.GetString("button1.ToolTip"));
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// groupBoxDimension
			// 
			resources.ApplyResources(this.groupBoxDimension, "groupBoxDimension");
			this.groupBoxDimension.Name = "groupBoxDimension";
			this.groupBoxDimension.TabStop = false;
			this.toolTip1.SetToolTip(this.groupBoxDimension, resources.GetString("groupBoxDimension.ToolTip"));
			// 
			// groupBoxTubes
			// 
			resources.ApplyResources(this.groupBoxTubes, "groupBoxTubes");
			this.groupBoxTubes.Controls.Add(this.label4);
			this.groupBoxTubes.Controls.Add(this.label2);
			this.groupBoxTubes.Controls.Add(this.trackbarSpread);
			this.groupBoxTubes.Controls.Add(this.trackbarTubes);
			this.groupBoxTubes.Name = "groupBoxTubes";
			this.groupBoxTubes.TabStop = false;
			this.toolTip1.SetToolTip(this.groupBoxTubes, resources.GetString("groupBoxTubes.ToolTip"));
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			this.toolTip1.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
			// 
			// trackbarSpread
			// 
			resources.ApplyResources(this.trackbarSpread, "trackbarSpread");
			this.trackbarSpread.AppendString = "%";
			this.trackbarSpread.BackColor = System.Drawing.Color.Transparent;
			this.trackbarSpread.DecimalPlaces = 1;
			this.trackbarSpread.FloatValue = 0f;
			this.trackbarSpread.FormatString = string.Empty;
			this.trackbarSpread.Maximum = 0.8f;
			this.trackbarSpread.Minimum = 0f;
			this.trackbarSpread.Name = "trackbarSpread";
			this.trackbarSpread.Scale = ScaleEnum.Linear;
			this.trackbarSpread.TextboxMultiplicator = 100f;
			this.toolTip1.SetToolTip(this.trackbarSpread, resources.GetString("trackbarSpread.ToolTip"));
			// 
			// trackbarTubes
			// 
			resources.ApplyResources(this.trackbarTubes, "trackbarTubes");
			this.trackbarTubes.AppendString = "%";
			this.trackbarTubes.BackColor = System.Drawing.Color.Transparent;
			this.trackbarTubes.FloatValue = 0f;
			this.trackbarTubes.FormatString = string.Empty;
			this.trackbarTubes.Maximum = 0.4f;
			this.trackbarTubes.Minimum = 0f;
			this.trackbarTubes.Name = "trackbarTubes";
			this.trackbarTubes.Scale = ScaleEnum.Linear;
			this.trackbarTubes.TextboxMultiplicator = 100f;
			this.toolTip1.SetToolTip(this.trackbarTubes, resources.GetString("trackbarTubes.ToolTip"));
			// 
			// panelCakeListView
			// 
			resources.ApplyResources(this.panelCakeListView, "panelCakeListView");
			this.panelCakeListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCakeListView.Name = "panelCakeListView";
			this.toolTip1.SetToolTip(this.panelCakeListView, resources.GetString("panelCakeListView.ToolTip"));
			// 
			// cboxFireworkChoice
			// 
			resources.ApplyResources(this.cboxFireworkChoice, "cboxFireworkChoice");
			this.cboxFireworkChoice.DefaultText = string.Empty;
			this.cboxFireworkChoice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboxFireworkChoice.FormattingEnabled = true;
			this.cboxFireworkChoice.Name = "cboxFireworkChoice";
			this.toolTip1.SetToolTip(this.cboxFireworkChoice, resources.GetString("cboxFireworkChoice.ToolTip"));
			// 
			// trackbarInterval
			// 
			resources.ApplyResources(this.trackbarInterval, "trackbarInterval");
			this.trackbarInterval.AppendString = "ms";
			this.trackbarInterval.BackColor = System.Drawing.Color.Transparent;
			this.trackbarInterval.FloatValue = 0f;
			this.trackbarInterval.FormatString = string.Empty;
			this.trackbarInterval.Maximum = 5f;
			this.trackbarInterval.Minimum = 0f;
			this.trackbarInterval.Name = "trackbarInterval";
			this.trackbarInterval.Scale = ScaleEnum.Linear;
			this.trackbarInterval.TextboxMultiplicator = 1000f;
			this.toolTip1.SetToolTip(this.trackbarInterval, resources.GetString("trackbarInterval.ToolTip"));
			// 
			// CakeEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.panelCakeListView);
			this.Controls.Add(this.cboxFireworkChoice);
			this.Controls.Add(this.groupBoxTubes);
			this.Controls.Add(this.groupBoxDimension);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.trackbarInterval);
			this.Controls.Add(this.label1);
			this.MinimumSize = new System.Drawing.Size(0, 380);
			this.Name = "CakeEditor";
			this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.groupBoxTubes.ResumeLayout(false);
			this.groupBoxTubes.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private AdvancedTrackbar trackbarInterval;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.GroupBox groupBoxDimension;
		private System.Windows.Forms.GroupBox groupBoxTubes;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private AdvancedTrackbar trackbarSpread;
		private AdvancedTrackbar trackbarTubes;
		private ZalraLixShared.UI.ActionCombobox cboxFireworkChoice;
		private System.Windows.Forms.Panel panelCakeListView;
	}
}
