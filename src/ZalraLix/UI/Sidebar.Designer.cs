namespace ZalraLix.UI {
    partial class Sidebar {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.camTabPage = new System.Windows.Forms.TabPage();
            this.camEditor = new ZalraLix.UI.Cam.CameraToolbox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.frontTabPage = new System.Windows.Forms.TabPage();
            this.FrontsEditor = new FrontsEditor();
            this.editCueTab = new System.Windows.Forms.TabPage();
            this.CueEditor = new CueEditor();
            this.camTabPage.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.frontTabPage.SuspendLayout();
            this.editCueTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // camTabPage
            // 
            this.camTabPage.Controls.Add(this.camEditor);
            this.camTabPage.Location = new System.Drawing.Point(4, 22);
            this.camTabPage.Name = "camTabPage";
            this.camTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.camTabPage.Size = new System.Drawing.Size(343, 559);
            this.camTabPage.TabIndex = 0;
            this.camTabPage.Text = "Camera";
            this.camTabPage.UseVisualStyleBackColor = true;
            // 
            // camEditor
            // 
            this.camEditor.Choreography = null;
            this.camEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.camEditor.Location = new System.Drawing.Point(3, 3);
            this.camEditor.Name = "camEditor";
            this.camEditor.Size = new System.Drawing.Size(337, 553);
            this.camEditor.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.camTabPage);
            this.tabControl.Controls.Add(this.frontTabPage);
            this.tabControl.Controls.Add(this.editCueTab);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(351, 585);
            this.tabControl.TabIndex = 0;
            // 
            // frontTabPage
            // 
            this.frontTabPage.Controls.Add(this.FrontsEditor);
            this.frontTabPage.Location = new System.Drawing.Point(4, 22);
            this.frontTabPage.Name = "frontTabPage";
            this.frontTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.frontTabPage.Size = new System.Drawing.Size(343, 559);
            this.frontTabPage.TabIndex = 1;
            this.frontTabPage.Text = "Fronts";
            this.frontTabPage.UseVisualStyleBackColor = true;
            // 
            // FrontsEditor
            // 
            this.FrontsEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FrontsEditor.Location = new System.Drawing.Point(3, 6);
            this.FrontsEditor.Name = "FrontsEditor";
            this.FrontsEditor.SelectedFront = null;
            this.FrontsEditor.Size = new System.Drawing.Size(337, 550);
            this.FrontsEditor.TabIndex = 0;
            // 
            // editCueTab
            // 
            this.editCueTab.Controls.Add(this.CueEditor);
            this.editCueTab.Location = new System.Drawing.Point(4, 22);
            this.editCueTab.Name = "editCueTab";
            this.editCueTab.Padding = new System.Windows.Forms.Padding(3);
            this.editCueTab.Size = new System.Drawing.Size(343, 559);
            this.editCueTab.TabIndex = 2;
            this.editCueTab.Text = "Cue Properties";
            this.editCueTab.UseVisualStyleBackColor = true;
            // 
            // CueEditor
            // 
            this.CueEditor.AutoSize = true;
            this.CueEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CueEditor.Location = new System.Drawing.Point(3, 3);
            this.CueEditor.Name = "CueEditor";
            this.CueEditor.Size = new System.Drawing.Size(337, 553);
            this.CueEditor.TabIndex = 0;
            // 
            // Sidebar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tabControl);
            this.Name = "Sidebar";
            this.Size = new System.Drawing.Size(351, 585);
            this.camTabPage.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.frontTabPage.ResumeLayout(false);
            this.editCueTab.ResumeLayout(false);
            this.editCueTab.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabPage camTabPage;
        private System.Windows.Forms.TabControl tabControl;
        private ZalraLix.UI.Cam.CameraToolbox camEditor;
        private System.Windows.Forms.TabPage frontTabPage;
        public FrontsEditor FrontsEditor;
        private System.Windows.Forms.TabPage editCueTab;
        public CueEditor CueEditor;
    }
}
