/*
 * User control named AnythingEditor that only lays out three buttons labelled Click me, with no
 * handlers attached, and disposes its designer container when one exists.
 */
using System.Windows.Forms;

namespace ZalraLix.MyDebug
{
	/// <summary>
	/// This is the standin for the erased DebugWindow class. It must remain for Serialized windows to import old MyDebug state during serialization.
	/// </summary>
	public class dummy_AnythingEditorStandin : UserControl
    {
        public dummy_AnythingEditorStandin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the components container only on an explicit dispose and when it was created,
        /// then lets the base control release the rest.
        /// </summary>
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
            this.btnCameraFit = new System.Windows.Forms.Button();
            this.btnAddObject = new System.Windows.Forms.Button();
            this.btnLocalAxesToggle = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnCameraFit
            // 
            this.btnCameraFit.Location = new System.Drawing.Point(3, 39);
            this.btnCameraFit.Name = "btnCameraFit";
            this.btnCameraFit.Size = new System.Drawing.Size(75, 23);
            this.btnCameraFit.TabIndex = 0;
            this.btnCameraFit.Text = "Click me";
            this.btnCameraFit.UseVisualStyleBackColor = true;
            // 
            // btnAddObject
            // 
            this.btnAddObject.Location = new System.Drawing.Point(24, 458);
            this.btnAddObject.Name = "btnAddObject";
            this.btnAddObject.Size = new System.Drawing.Size(75, 23);
            this.btnAddObject.TabIndex = 1;
            this.btnAddObject.Text = "Click me";
            this.btnAddObject.UseVisualStyleBackColor = true;
            // 
            // btnLocalAxesToggle
            // 
            this.btnLocalAxesToggle.Location = new System.Drawing.Point(145, 149);
            this.btnLocalAxesToggle.Name = "btnLocalAxesToggle";
            this.btnLocalAxesToggle.Size = new System.Drawing.Size(75, 23);
            this.btnLocalAxesToggle.TabIndex = 2;
            this.btnLocalAxesToggle.Text = "Click me";
            this.btnLocalAxesToggle.UseVisualStyleBackColor = true;
            // 
            // AnythingEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnLocalAxesToggle);
            this.Controls.Add(this.btnAddObject);
            this.Controls.Add(this.btnCameraFit);
            this.Name = "AnythingEditor";
            this.Size = new System.Drawing.Size(337, 531);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnCameraFit;
        private System.Windows.Forms.Button btnAddObject;
        private System.Windows.Forms.Button btnLocalAxesToggle;
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
