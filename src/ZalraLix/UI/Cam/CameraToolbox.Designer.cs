namespace ZalraLix.UI.Cam
{
    partial class CameraToolbox
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.moveRB = new System.Windows.Forms.RadioButton();
            this.staticRB = new System.Windows.Forms.RadioButton();
            this.editPanel = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.moveRB);
            this.groupBox1.Controls.Add(this.staticRB);
            this.groupBox1.Location = new System.Drawing.Point(0, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(348, 68);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select Camera";
            // 
            // moveRB
            // 
            this.moveRB.AutoSize = true;
            this.moveRB.Location = new System.Drawing.Point(6, 42);
            this.moveRB.Name = "moveRB";
            this.moveRB.Size = new System.Drawing.Size(60, 17);
            this.moveRB.TabIndex = 1;
            this.moveRB.TabStop = true;
            this.moveRB.Text = "Moving";
            this.moveRB.UseVisualStyleBackColor = true;
            this.moveRB.CheckedChanged += new System.EventHandler(this.movingRB_CheckedChanged);
            // 
            // staticRB
            // 
            this.staticRB.AutoSize = true;
            this.staticRB.Location = new System.Drawing.Point(6, 19);
            this.staticRB.Name = "staticRB";
            this.staticRB.Size = new System.Drawing.Size(52, 17);
            this.staticRB.TabIndex = 0;
            this.staticRB.TabStop = true;
            this.staticRB.Text = "Static";
            this.staticRB.UseVisualStyleBackColor = true;
            this.staticRB.CheckedChanged += new System.EventHandler(this.staticRB_CheckedChanged);
            // 
            // editPanel
            // 
            this.editPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.editPanel.AutoScroll = true;
            this.editPanel.Location = new System.Drawing.Point(0, 77);
            this.editPanel.Name = "editPanel";
            this.editPanel.Size = new System.Drawing.Size(348, 359);
            this.editPanel.TabIndex = 4;
            // 
            // CameraToolbox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.editPanel);
            this.Controls.Add(this.groupBox1);
            this.Name = "CameraEditor";
            this.Size = new System.Drawing.Size(348, 439);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton moveRB;
        private System.Windows.Forms.RadioButton staticRB;
        private System.Windows.Forms.Panel editPanel;
    }
}
