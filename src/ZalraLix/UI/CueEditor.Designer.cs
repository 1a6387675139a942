namespace ZalraLix.UI
{
   partial class CueEditor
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

      private void InitializeComponent()
      {
         this.label1 = new System.Windows.Forms.Label();
         this.frontLabel = new System.Windows.Forms.Label();
         this.singleFireworkEditor1 = new SingleFireworkEditor();
         this.frontSelectionBox1 = new FrontSelectionBox();
         this.autoSequenceEditor1 = new AutoSequenceEditor();
         this.musicCueEditor1 = new MusicCueEditor();
         this.singleCamEditor1 = new ZalraLix.UI.Cam.SingleCamEditor();
         this.SuspendLayout();
         // 
         // label1
         // 
         this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.label1.Location = new System.Drawing.Point(3, 3);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(349, 79);
         this.label1.TabIndex = 1;
         this.label1.Text = "<message>";
         // 
         // frontLabel
         // 
         this.frontLabel.AutoSize = true;
         this.frontLabel.Location = new System.Drawing.Point(3, 3);
         this.frontLabel.Name = "frontLabel";
         this.frontLabel.Size = new System.Drawing.Size(34, 13);
         this.frontLabel.TabIndex = 14;
         this.frontLabel.Text = "Front:";
         // 
         // singleFireworkEditor1
         // 
         this.singleFireworkEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.singleFireworkEditor1.Location = new System.Drawing.Point(0, 46);
         this.singleFireworkEditor1.Name = "singleFireworkEditor1";
         this.singleFireworkEditor1.Size = new System.Drawing.Size(333, 78);
         this.singleFireworkEditor1.TabIndex = 15;
         // 
         // frontSelectionBox1
         // 
         this.frontSelectionBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.frontSelectionBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.frontSelectionBox1.FormattingEnabled = true;
         this.frontSelectionBox1.Location = new System.Drawing.Point(3, 19);
         this.frontSelectionBox1.Name = "frontSelectionBox1";
         this.frontSelectionBox1.Size = new System.Drawing.Size(349, 21);
         this.frontSelectionBox1.TabIndex = 13;
         // 
         // autoSequenceEditor1
         // 
         this.autoSequenceEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.autoSequenceEditor1.AutoScroll = true;
         this.autoSequenceEditor1.Location = new System.Drawing.Point(0, 46);
         this.autoSequenceEditor1.Name = "autoSequenceEditor1";
         this.autoSequenceEditor1.Size = new System.Drawing.Size(352, 211);
         this.autoSequenceEditor1.TabIndex = 2;
         this.autoSequenceEditor1.Visible = false;
         // 
         // musicCueEditor1
         // 
         this.musicCueEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.musicCueEditor1.Cue = null;
         this.musicCueEditor1.Location = new System.Drawing.Point(0, 3);
         this.musicCueEditor1.Name = "musicCueEditor1";
         this.musicCueEditor1.Size = new System.Drawing.Size(352, 254);
         this.musicCueEditor1.TabIndex = 3;
         this.musicCueEditor1.Visible = false;
         // 
         // singleCamEditor1
         // 
         this.singleCamEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.singleCamEditor1.Location = new System.Drawing.Point(0, 3);
         this.singleCamEditor1.Name = "singleCamEditor1";
         this.singleCamEditor1.Size = new System.Drawing.Size(330, 150);
         this.singleCamEditor1.TabIndex = 16;
         // 
         // CueEditor
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.AutoSize = true;
         this.Controls.Add(this.singleCamEditor1);
         this.Controls.Add(this.singleFireworkEditor1);
         this.Controls.Add(this.frontLabel);
         this.Controls.Add(this.frontSelectionBox1);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.autoSequenceEditor1);
         this.Controls.Add(this.musicCueEditor1);
         this.Name = "CueEditor";
         this.Size = new System.Drawing.Size(355, 260);
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.Label label1;
      private AutoSequenceEditor autoSequenceEditor1;
      private MusicCueEditor musicCueEditor1;
      private System.Windows.Forms.Label frontLabel;
      private FrontSelectionBox frontSelectionBox1;
      private SingleFireworkEditor singleFireworkEditor1;
      private ZalraLix.UI.Cam.SingleCamEditor singleCamEditor1;
   }
}
