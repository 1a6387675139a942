namespace ZalraLix.UI.Effect_Editing
{
    partial class ShellNodeEditor
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Alle verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShellNodeEditor));
            this.lblD0 = new System.Windows.Forms.Label();
            this.trkLiftingCharge = new ZalraLix.UI.AdvancedTrackbar();
            this.advancedSize = new System.Windows.Forms.Panel();
            this.lnkSimple = new System.Windows.Forms.LinkLabel();
            this.cbLiftingCharge = new ZalraLix.UI.MyCheckbox();
            this.lblFlightLabel = new System.Windows.Forms.Label();
            this.lblChargeDuration = new System.Windows.Forms.Label();
            this.trkDiameter = new ZalraLix.UI.AdvancedTrackbar();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.simpleSize = new System.Windows.Forms.Panel();
            this.lnkAdvanced = new System.Windows.Forms.LinkLabel();
            this.selectSize = new ZalraLix.UI.Effect_Editing.ShellSizeSelector();
            this.advancedSize.SuspendLayout();
            this.simpleSize.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblD0
            // 
            resources.ApplyResources(this.lblD0, "lblD0");
            this.lblD0.Name = "lblD0";
            this.toolTip.SetToolTip(this.lblD0, resources.GetString("lblD0.ToolTip"));
            // 
            // cbLiftingCharge
            // 
            resources.ApplyResources(this.cbLiftingCharge, "cbLiftingCharge");
            this.cbLiftingCharge.Name = "cbLiftingCharge";
            this.toolTip.SetToolTip(this.cbLiftingCharge, resources.GetString("cbLiftingCharge.ToolTip"));
            this.cbLiftingCharge.UseVisualStyleBackColor = true;
            this.cbLiftingCharge.CheckedChanged += new System.EventHandler(this.cbLiftingCharge_CheckedChanged);
            this.cbLiftingCharge.Click += delegate
            {
                if (EventsEnabled && !cbLiftingCharge.Checked)
                {
                    node.LiftingCharge = 0;
                    trkDiameter.UpdateFromBinding();
                }
            };
            // 
            // lblFlightLabel
            // 
            resources.ApplyResources(this.lblFlightLabel, "lblFlightLabel");
            this.lblFlightLabel.Name = "lblFlightLabel";
            this.toolTip.SetToolTip(this.lblFlightLabel, resources.GetString("lblFlightLabel.ToolTip"));
            // 
            // lblChargeDuration
            // 
            resources.ApplyResources(this.lblChargeDuration, "lblChargeDuration");
            this.lblChargeDuration.Name = "lblChargeDuration";
            this.toolTip.SetToolTip(this.lblChargeDuration, resources.GetString("lblChargeDuration.ToolTip"));
            // 
            // trkLiftingCharge
            // 
            resources.ApplyResources(this.trkLiftingCharge, "trkLiftingCharge");
            this.trkLiftingCharge.AppendString = "g";
            this.trkLiftingCharge.BackColor = System.Drawing.Color.Transparent;
            this.trkLiftingCharge.FloatValue = 0.6F;
            this.trkLiftingCharge.FormatString = "";
            this.trkLiftingCharge.Maximum = 0.6F;
            this.trkLiftingCharge.Minimum = 0.010F;
            this.trkLiftingCharge.Name = "trkLiftingCharge";
            this.trkLiftingCharge.Scale = ZalraLix.UI.ScaleEnum.Linear;
            this.trkLiftingCharge.TextboxMultiplicator = 1000F;
            this.toolTip.SetToolTip(this.trkLiftingCharge, resources.GetString("trkLiftingCharge.ToolTip"));
            this.trkLiftingCharge.ValueChanged += trkLiftingCharge_ValueChanged;
            this.trkLiftingCharge.Load += delegate
            {
            };
            // 
            // trkDiameter
            // 
            resources.ApplyResources(this.trkDiameter, "trkDiameter");
            this.trkDiameter.AppendString = "mm";
            this.trkDiameter.BackColor = System.Drawing.Color.Transparent;
            this.trkDiameter.FloatValue = 0F;
            this.trkDiameter.FormatString = "";
            this.trkDiameter.Maximum = 300F;
            this.trkDiameter.Minimum = 0F;
            this.trkDiameter.Name = "trkDiameter";
            this.trkDiameter.Scale = ZalraLix.UI.ScaleEnum.Linear;
            this.trkDiameter.TextboxMultiplicator = 1F;
            this.toolTip.SetToolTip(this.trkDiameter, resources.GetString("trkDiameter.ToolTip"));
            this.trkDiameter.ValueChanged += () =>
            {
                setValuesFromCharge();
            };
            this.trkDiameter.Load += delegate
            {
            };
            // 
            // advancedSize
            // 
            resources.ApplyResources(this.advancedSize, "advancedSize");
            this.advancedSize.Controls.Add(this.lnkSimple);
            this.advancedSize.Controls.Add(this.cbLiftingCharge);
            this.advancedSize.Controls.Add(this.trkLiftingCharge);
            this.advancedSize.Controls.Add(this.lblFlightLabel);
            this.advancedSize.Controls.Add(this.lblChargeDuration);
            this.advancedSize.Controls.Add(this.trkDiameter);
            this.advancedSize.Controls.Add(this.lblD0);
            this.advancedSize.Name = "advancedSize";
            this.toolTip.SetToolTip(this.advancedSize, resources.GetString("advancedSize.ToolTip"));
            // 
            // lnkSimple
            // 
            resources.ApplyResources(this.lnkSimple, "lnkSimple");
            this.lnkSimple.Name = "lnkSimple";
            this.lnkSimple.TabStop = true;
            this.toolTip.SetToolTip(this.lnkSimple, resources.GetString("lnkSimple.ToolTip"));
            this.lnkSimple.LinkClicked += delegate
            {
                SizeSelection = ZalraLix.Effects.SizeSelectionEnum.Simple;
            };
            // 
            // simpleSize
            // 
            resources.ApplyResources(this.simpleSize, "simpleSize");
            this.simpleSize.Controls.Add(this.lnkAdvanced);
            this.simpleSize.Controls.Add(this.selectSize);
            this.simpleSize.Name = "simpleSize";
            this.toolTip.SetToolTip(this.simpleSize, resources.GetString("simpleSize.ToolTip"));
            // 
            // lnkAdvanced
            // 
            resources.ApplyResources(this.lnkAdvanced, "lnkAdvanced");
            this.lnkAdvanced.Name = "lnkAdvanced";
            this.lnkAdvanced.TabStop = true;
            this.toolTip.SetToolTip(this.lnkAdvanced, resources.GetString("lnkAdvanced.ToolTip"));
            this.lnkAdvanced.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAdvanced_LinkClicked);
            // 
            // selectSize
            // 
            resources.ApplyResources(this.selectSize, "selectSize");
            this.selectSize.Name = "selectSize";
            this.toolTip.SetToolTip(this.selectSize, resources.GetString("selectSize.ToolTip"));
            // 
            // ShellNodeEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.simpleSize);
            this.Controls.Add(this.advancedSize);
            this.Name = "ShellNodeEditor";
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.advancedSize.ResumeLayout(false);
            this.advancedSize.PerformLayout();
            this.simpleSize.ResumeLayout(false);
            this.simpleSize.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private global::ZalraLix.UI.AdvancedTrackbar trkDiameter;
        private System.Windows.Forms.Label lblD0;
        private System.Windows.Forms.ToolTip toolTip;
        private AdvancedTrackbar trkLiftingCharge;
        private System.Windows.Forms.Label lblFlightLabel;
        private System.Windows.Forms.Label lblChargeDuration;
        private MyCheckbox cbLiftingCharge;
        private System.Windows.Forms.Panel simpleSize;
        private System.Windows.Forms.LinkLabel lnkAdvanced;
        private ShellSizeSelector selectSize;
        private System.Windows.Forms.Panel advancedSize;
        private System.Windows.Forms.LinkLabel lnkSimple;
    }
}
