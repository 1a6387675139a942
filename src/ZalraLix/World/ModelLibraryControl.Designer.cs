namespace ZalraLix.World
{
    partial class ModelLibraryControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lboxFiles = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lboxFiles
            // 
            this.lboxFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lboxFiles.FormattingEnabled = true;
            this.lboxFiles.Location = new System.Drawing.Point(0, 0);
            this.lboxFiles.Name = "lboxFiles";
            this.lboxFiles.Size = new System.Drawing.Size(495, 277);
            this.lboxFiles.TabIndex = 0;
            this.lboxFiles.SelectedIndexChanged += new System.EventHandler(
                (object a, System.EventArgs b) => {
                    if(ItemSelected!=null) ItemSelected(SelectedItem);
                });
            // 
            // ModelLibraryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lboxFiles);
            this.Name = "ModelLibraryControl";
            this.Size = new System.Drawing.Size(495, 284);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox lboxFiles;
    }
}
