namespace ZalraLix.UI.Effect_Editing
{
    partial class EffectLibraryPopup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button2 = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.overrideEditor1 = new OverrideEditor();
            this.tagFilterEditor1 = new TagFilterEditor();
            this.effectLibraryControl1 = new EffectLibraryControl();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(396, 561);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(86, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(315, 561);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.Controls.Add(this.overrideEditor1);
            this.groupBox1.Location = new System.Drawing.Point(488, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(267, 232);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Modify";
            // 
            // overrideEditor1
            // 
            this.overrideEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.overrideEditor1.Location = new System.Drawing.Point(3, 16);
            this.overrideEditor1.Name = "overrideEditor1";
            this.overrideEditor1.Size = new System.Drawing.Size(261, 213);
            this.overrideEditor1.TabIndex = 3;
            // 
            // tagFilterEditor1
            // 
            this.tagFilterEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tagFilterEditor1.Location = new System.Drawing.Point(485, 235);
            this.tagFilterEditor1.Name = "tagFilterEditor1";
            this.tagFilterEditor1.Size = new System.Drawing.Size(270, 180);
            this.tagFilterEditor1.TabIndex = 5;
            // 
            // effectLibraryControl1
            // 
            this.effectLibraryControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.effectLibraryControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.effectLibraryControl1.Location = new System.Drawing.Point(0, 0);
            this.effectLibraryControl1.Name = "effectLibraryControl1";
            this.effectLibraryControl1.SelectedEffect = null;
            this.effectLibraryControl1.Size = new System.Drawing.Size(482, 555);
            this.effectLibraryControl1.TabIndex = 0;
            this.effectLibraryControl1.Load += new System.EventHandler(this.effectLibraryControl1_Load);
            this.effectLibraryControl1.EffectSelected += new System.Action(this.effectLibraryControl1_EffectSelected);
            this.effectLibraryControl1.EffectSelectedWithDoubleClick += new System.Action(this.effectLibraryControl1_EffectSelectedWithDoubleClick);
            this.effectLibraryControl1.MouseEnter += new System.EventHandler(this.effectLibraryControl1_MouseEnter);
            // 
            // EffectLibraryPopup
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(757, 591);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.tagFilterEditor1);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.effectLibraryControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "EffectLibraryPopup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Effect Library";
            this.VisibleChanged += new System.EventHandler(this.EffectLibraryPopup_VisibleChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EffectLibraryPopup_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private EffectLibraryControl effectLibraryControl1;
        private System.Windows.Forms.Button button2;
        private OverrideEditor overrideEditor1;
        private System.Windows.Forms.Button okButton;
        private TagFilterEditor tagFilterEditor1;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
