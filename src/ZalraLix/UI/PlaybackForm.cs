/*
 * Shows a single RenderingControl in an auto-sizing window that cannot be maximized from its title
 * bar, and raises UserRequestPlaybackStart on Ctrl+F. After building the controls, the constructor
 * either maximizes the window or resizes the rendering control around the requested output panel
 * size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI {
    public class PlaybackForm : Form {

        public PlaybackForm(Size outputPanelSize) {
            InitializeComponent();
            if (this.Size.IsEmpty) {
                this.WindowState = FormWindowState.Maximized;
            } else {
                RenderControl.ResizeKeepingPanel(outputPanelSize);
            }
        }

        /// <summary>
        /// Raised from the form's KeyDown handler, which KeyPreview lets run even while the
        /// rendering control has focus. It fires only for Control alone, so Ctrl+Shift+F does
        /// nothing.
        /// </summary>
        public event Action UserRequestPlaybackStart;

        public RenderingControl RenderControl {
            get {
                return renderingControl;
            }
        }

        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        

        private void InitializeComponent() {
            this.renderingControl = new ZalraLix.UI.RenderingControl();
            this.SuspendLayout();
            // 
            // renderingControl
            // 
            this.renderingControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.renderingControl.Location = new System.Drawing.Point(0, 0);
            this.renderingControl.Margin = new System.Windows.Forms.Padding(4);
            this.renderingControl.Name = "renderingControl";
            this.renderingControl.Size = new System.Drawing.Size(700, 389);
            this.renderingControl.TabIndex = 0;
            // 
            // SharingForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(713, 402);
            this.Controls.Add(this.renderingControl);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "SharingForm";
            this.Text = "Sharing";
            this.KeyDown += (a,b) => {
                if(b.Modifiers == Keys.Control && b.KeyCode == Keys.F && UserRequestPlaybackStart != null) {
                    UserRequestPlaybackStart();
                }
            };
            this.ResumeLayout(false);

        }

        private IContainer components;
        private RenderingControl renderingControl;
    }
}
