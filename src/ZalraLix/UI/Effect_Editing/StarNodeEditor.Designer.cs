namespace ZalraLix.UI.Effect_Editing
{
    partial class StarNodeEditor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StarNodeEditor));
            this.lblTrkAmount = new System.Windows.Forms.Label();
            this.lblTempColor = new System.Windows.Forms.Label();
            this.lblColor = new System.Windows.Forms.Label();
            this.lblTemperature = new System.Windows.Forms.Label();
            this.lblEffBright = new System.Windows.Forms.Label();
            this.lblSpectrum = new System.Windows.Forms.Label();
            this.lblTrkMultiplicity = new System.Windows.Forms.Label();
            this.lblTrkBurnrate = new System.Windows.Forms.Label();
            this.cbTrail = new ZalraLix.UI.MyCheckbox();
            this.cbTurnTrail = new ZalraLix.UI.MyCheckbox();
            this.comboBox2 = new ZalraLix.UI.EnumComboBox();
            this.trkTemperature = new ZalraLix.UI.AdvancedTrackbar();
            this.trkMultiplicity = new ZalraLix.UI.AdvancedTrackbar();
            this.trkBurnRate = new ZalraLix.UI.AdvancedTrackbar();
            this.trackAmount = new ZalraLix.UI.AdvancedTrackbar();
            this.lblVariation = new System.Windows.Forms.Label();
            this.lblOffsetVar = new System.Windows.Forms.Label();
            this.trkTurnTrailLength = new ZalraLix.UI.AdvancedTrackbar();
            this.trkVariation = new ZalraLix.UI.AdvancedTrackbar();
            this.trkOffsetVar = new ZalraLix.UI.AdvancedTrackbar();
            this.simpleDistributionEditor1 = new ZalraLix.UI.Effect_Editing.DistributionEditor();
            this.trailColor = new ZalraLix.UI.BurnColorSelector();
            this.colorSpectrum = new ZalraLix.UI.BurnColorSelector();
            this.SuspendLayout();
            // 
            // lblTrkAmount
            // 
            resources.ApplyResources(this.lblTrkAmount, "lblTrkAmount");
            this.lblTrkAmount.Name = "lblTrkAmount";
            // 
            // lblTempColor
            // 
            resources.ApplyResources(this.lblTempColor, "lblTempColor");
            this.lblTempColor.Name = "lblTempColor";
            // 
            // lblColor
            // 
            resources.ApplyResources(this.lblColor, "lblColor");
            this.lblColor.Name = "lblColor";
            // 
            // lblTemperature
            // 
            resources.ApplyResources(this.lblTemperature, "lblTemperature");
            this.lblTemperature.Name = "lblTemperature";
            // 
            // lblEffBright
            // 
            resources.ApplyResources(this.lblEffBright, "lblEffBright");
            this.lblEffBright.Name = "lblEffBright";
            // 
            // lblSpectrum
            // 
            resources.ApplyResources(this.lblSpectrum, "lblSpectrum");
            this.lblSpectrum.Name = "lblSpectrum";
            // 
            // lblTrkMultiplicity
            // 
            resources.ApplyResources(this.lblTrkMultiplicity, "lblTrkMultiplicity");
            this.lblTrkMultiplicity.Name = "lblTrkMultiplicity";
            // 
            // lblTrkBurnrate
            // 
            resources.ApplyResources(this.lblTrkBurnrate, "lblTrkBurnrate");
            this.lblTrkBurnrate.Name = "lblTrkBurnrate";
            // 
            // cbTrail
            // 
            resources.ApplyResources(this.cbTrail, "cbTrail");
            this.cbTrail.Name = "cbTrail";
            this.cbTrail.UseVisualStyleBackColor = true;
            this.cbTrail.CheckedChanged += delegate
            {
                trailColor.Visible = cbTrail.Checked;
            };
            // 
            // cbTurnTrail
            // 
            resources.ApplyResources(this.cbTurnTrail, "cbTurnTrail");
            this.cbTurnTrail.Name = "cbTurnTrail";
            this.cbTurnTrail.UseVisualStyleBackColor = true;
            this.cbTurnTrail.CheckedChanged += delegate
            {
                trkTurnTrailLength.Enabled = cbTurnTrail.Checked;
            };
            // 
            // comboBox2
            // 
            resources.ApplyResources(this.comboBox2, "comboBox2");
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Name = "comboBox2";
            // 
            // trkAmount
            // 
            resources.ApplyResources(this.trkTemperature, "trkAmount");
            this.trkTemperature.AppendString = "K";
            this.trkTemperature.BackColor = System.Drawing.Color.Transparent;
            this.trkTemperature.DecimalPlaces = 1;
            this.trkTemperature.FloatValue = 0F;
            this.trkTemperature.FormatString = "";
            this.trkTemperature.Maximum = 15F;
            this.trkTemperature.Minimum = 0F;
            this.trkTemperature.Name = "trkAmount";
            this.trkTemperature.Scale = ZalraLix.UI.ScaleEnum.Linear;
            this.trkTemperature.TextboxMultiplicator = 1F;
            // 
            // trkMultiplicity
            // 
            resources.ApplyResources(this.trkMultiplicity, "trkMultiplicity");
            this.trkMultiplicity.AppendString = "x";
            this.trkMultiplicity.BackColor = System.Drawing.Color.Transparent;
            this.trkMultiplicity.DecimalPlaces = 1;
            this.trkMultiplicity.FloatValue = 0F;
            this.trkMultiplicity.FormatString = "";
            this.trkMultiplicity.Maximum = 15F;
            this.trkMultiplicity.Minimum = 0F;
            this.trkMultiplicity.Name = "trkMultiplicity";
            this.trkMultiplicity.Scale = ZalraLix.UI.ScaleEnum.Linear;
            this.trkMultiplicity.TextboxMultiplicator = 1F;
            // 
            // trkBurnRate
            // 
            resources.ApplyResources(this.trkBurnRate, "trkBurnRate");
            this.trkBurnRate.AppendString = "%";
            this.trkBurnRate.BackColor = System.Drawing.Color.Transparent;
            this.trkBurnRate.FloatValue = 0F;
            this.trkBurnRate.FormatString = "";
            this.trkBurnRate.Maximum = 6F;
            this.trkBurnRate.Minimum = 0F;
            this.trkBurnRate.Name = "trkBurnRate";
            this.trkBurnRate.Scale = ZalraLix.UI.ScaleEnum.Linear;
            this.trkBurnRate.TextboxMultiplicator = 100F;
            // 
            // trackAmount
            // 
            resources.ApplyResources(this.trackAmount, "trackAmount");
            this.trackAmount.AppendString = null;
            this.trackAmount.BackColor = System.Drawing.Color.Transparent;
            this.trackAmount.FloatValue = 0F;
            this.trackAmount.FormatString = "";
            this.trackAmount.Maximum = 9999F;
            this.trackAmount.Minimum = 0F;
            this.trackAmount.Name = "trackAmount";
            this.trackAmount.Scale = ZalraLix.UI.ScaleEnum.Exponential2;
            this.trackAmount.TextboxMultiplicator = 1F;
            // 
            // lblVariation
            // 
            resources.ApplyResources(this.lblVariation, "lblVariation");
            this.lblVariation.Name = "lblVariation";
            // 
            // lblOffsetVar
            // 
            resources.ApplyResources(this.lblOffsetVar, "lblOffsetVar");
            this.lblOffsetVar.Name = "lblOffsetVar";
            // 
            // trkTurnTrailLength
            // 
            resources.ApplyResources(this.trkTurnTrailLength, "trkTurnTrailLength");
            this.trkTurnTrailLength.AppendString = null;
            this.trkTurnTrailLength.BackColor = System.Drawing.Color.Transparent;
            this.trkTurnTrailLength.DecimalPlaces = 1;
            this.trkTurnTrailLength.FloatValue = 0.1F;
            this.trkTurnTrailLength.FormatString = "";
            this.trkTurnTrailLength.Maximum = 100F;
            this.trkTurnTrailLength.Minimum = 0.1F;
            this.trkTurnTrailLength.Name = "trkTurnTrailLength";
            this.trkTurnTrailLength.Scale = ZalraLix.UI.ScaleEnum.Linear;
            this.trkTurnTrailLength.TextboxMultiplicator = 1F;
            // 
            // barTurnbright
            // 
            resources.ApplyResources(this.trkVariation, "barTurnbright");
            this.trkVariation.AppendString = "m";
            this.trkVariation.BackColor = System.Drawing.Color.Transparent;
            this.trkVariation.DecimalPlaces = 2;
            this.trkVariation.FloatValue = 0F;
            this.trkVariation.FormatString = "";
            this.trkVariation.Maximum = 12F;
            this.trkVariation.Minimum = 0F;
            this.trkVariation.Name = "barTurnbright";
            this.trkVariation.Scale = ZalraLix.UI.ScaleEnum.Linear;
            this.trkVariation.TextboxMultiplicator = 1F;
            // 
            // trkVariation
            // 
            resources.ApplyResources(this.trkOffsetVar, "trkVariation");
            this.trkOffsetVar.AppendString = "%";
            this.trkOffsetVar.BackColor = System.Drawing.Color.Transparent;
            this.trkOffsetVar.FloatValue = 0F;
            this.trkOffsetVar.FormatString = "";
            this.trkOffsetVar.Maximum = 1F;
            this.trkOffsetVar.Minimum = 0F;
            this.trkOffsetVar.Name = "trkVariation";
            this.trkOffsetVar.Scale = ZalraLix.UI.ScaleEnum.Linear;
            this.trkOffsetVar.TextboxMultiplicator = 100F;
            // 
            // simpleDistributionEditor1
            // 
            resources.ApplyResources(this.simpleDistributionEditor1, "simpleDistributionEditor1");
            this.simpleDistributionEditor1.Name = "simpleDistributionEditor1";
            // 
            // trailColor
            // 
            resources.ApplyResources(this.trailColor, "trailColor");
            this.trailColor.Name = "trailColor";
            // 
            // colorMain
            // 
            resources.ApplyResources(this.colorSpectrum, "colorMain");
            this.colorSpectrum.Name = "colorMain";
            // 
            // StarNodeEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.simpleDistributionEditor1);
            this.Controls.Add(this.trkOffsetVar);
            this.Controls.Add(this.trkVariation);
            this.Controls.Add(this.lblOffsetVar);
            this.Controls.Add(this.lblVariation);
            this.Controls.Add(this.cbTrail);
            this.Controls.Add(this.trailColor);
            this.Controls.Add(this.lblTrkBurnrate);
            this.Controls.Add(this.trkTurnTrailLength);
            this.Controls.Add(this.cbTurnTrail);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.lblTrkMultiplicity);
            this.Controls.Add(this.lblSpectrum);
            this.Controls.Add(this.colorSpectrum);
            this.Controls.Add(this.trkMultiplicity);
            this.Controls.Add(this.trkTemperature);
            this.Controls.Add(this.lblEffBright);
            this.Controls.Add(this.trkBurnRate);
            this.Controls.Add(this.lblTemperature);
            this.Controls.Add(this.lblColor);
            this.Controls.Add(this.lblTempColor);
            this.Controls.Add(this.lblTrkAmount);
            this.Controls.Add(this.trackAmount);
            this.Name = "StarNodeEditor";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTrkAmount;
        private System.Windows.Forms.Label lblTempColor;
        private System.Windows.Forms.Label lblColor;
        private System.Windows.Forms.Label lblTemperature;
        private System.Windows.Forms.Label lblEffBright;
        private System.Windows.Forms.Label lblSpectrum;
        private AdvancedTrackbar trkMultiplicity;
        private System.Windows.Forms.Label lblTrkMultiplicity;
        private AdvancedTrackbar trkOffsetVar;
        private AdvancedTrackbar trkVariation;
        private System.Windows.Forms.Label lblTrkBurnrate;
        private MyCheckbox cbTrail;
        private AdvancedTrackbar trkBurnRate;
        private EnumComboBox comboBox2;
        private AdvancedTrackbar trkTemperature;
        private MyCheckbox cbTurnTrail;
        private BurnColorSelector trailColor;
        private AdvancedTrackbar trkTurnTrailLength;
        private System.Windows.Forms.Label lblOffsetVar;
        private System.Windows.Forms.Label lblVariation;
        private BurnColorSelector colorSpectrum;
        private AdvancedTrackbar trackAmount;
        private DistributionEditor simpleDistributionEditor1;
    }
}
