namespace ZalraLix.UI.Cam
{
    partial class FlyAroundCamEditor_unused
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.angleTrackbar = new ZalraLix.UI.AdvancedTrackbar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labl = new System.Windows.Forms.Label();
            this.distanceTrackbar = new ZalraLix.UI.AdvancedTrackbar();
            this.heightTrackbar = new ZalraLix.UI.AdvancedTrackbar();
            this.SuspendLayout();
            // 
            // angleTrackbar
            // 
            this.angleTrackbar.AllowTextInput = false;
            this.angleTrackbar.AppendString = "°";
            this.angleTrackbar.FloatValue = 0F;
            this.angleTrackbar.FormatString = "";
            this.angleTrackbar.Location = new System.Drawing.Point(0, 22);
            this.angleTrackbar.Margin = new System.Windows.Forms.Padding(4);
            this.angleTrackbar.Maximum = 4F;
            this.angleTrackbar.Minimum = -4F;
            this.angleTrackbar.Name = "angleTrackbar";
            this.angleTrackbar.Size = new System.Drawing.Size(150, 43);
            this.angleTrackbar.TabIndex = 0;
            this.angleTrackbar.TextboxMultiplicator = 28.64789F;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Position";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Distance";
            // 
            // labl
            // 
            this.labl.AutoSize = true;
            this.labl.Location = new System.Drawing.Point(3, 137);
            this.labl.Name = "labl";
            this.labl.Size = new System.Drawing.Size(38, 13);
            this.labl.TabIndex = 3;
            this.labl.Text = "Height";
            // 
            // distanceTrackbar
            // 
            this.distanceTrackbar.AllowTextInput = false;
            this.distanceTrackbar.AppendString = null;
            this.distanceTrackbar.FloatValue = 0F;
            this.distanceTrackbar.FormatString = "";
            this.distanceTrackbar.Location = new System.Drawing.Point(0, 86);
            this.distanceTrackbar.Margin = new System.Windows.Forms.Padding(4);
            this.distanceTrackbar.Maximum = 100F;
            this.distanceTrackbar.Minimum = 0F;
            this.distanceTrackbar.Name = "distanceTrackbar";
            this.distanceTrackbar.Size = new System.Drawing.Size(150, 43);
            this.distanceTrackbar.TabIndex = 4;
            this.distanceTrackbar.TextboxMultiplicator = 1F;
            // 
            // heightTrackbar
            // 
            this.heightTrackbar.AllowTextInput = false;
            this.heightTrackbar.AppendString = null;
            this.heightTrackbar.FloatValue = 0F;
            this.heightTrackbar.FormatString = "";
            this.heightTrackbar.Location = new System.Drawing.Point(0, 154);
            this.heightTrackbar.Margin = new System.Windows.Forms.Padding(4);
            this.heightTrackbar.Maximum = 100F;
            this.heightTrackbar.Minimum = 0F;
            this.heightTrackbar.Name = "heightTrackbar";
            this.heightTrackbar.Size = new System.Drawing.Size(150, 43);
            this.heightTrackbar.TabIndex = 5;
            this.heightTrackbar.TextboxMultiplicator = 1F;
            // 
            // FlyAroundCamEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.heightTrackbar);
            this.Controls.Add(this.distanceTrackbar);
            this.Controls.Add(this.labl);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.angleTrackbar);
            this.Name = "FlyAroundCamEditor";
            this.Size = new System.Drawing.Size(150, 252);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private AdvancedTrackbar angleTrackbar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labl;
        private AdvancedTrackbar distanceTrackbar;
        private AdvancedTrackbar heightTrackbar;
    }
} 
