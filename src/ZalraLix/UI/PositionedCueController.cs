/*
 * Edits the Angle property of an IAngled cue through one AdvancedTrackbar. BindAngle changes which
 * object the trackbar is bound to and moves the Changed subscription with it, so changes made
 * elsewhere to the bound cue refresh the trackbar.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI {
    public class PositionedCueController : UserControl {
        
        public PositionedCueController() {
            InitializeComponent();
            atbDirection.AppendString = ResourceStrings.DecodeString(-412288700);
            // The textbox shows the stored value times -57.295, about minus the radians-to-degrees
            // factor. For example, the 1.4451327 limit appears as about -82.8, shown with one
            // decimal place.
            atbDirection.TextboxMultiplicator = -57.295f;
            atbDirection.Maximum = -1.4451327f;
            atbDirection.Minimum = 1.4451327f;
            atbDirection.DecimalPlaces = 1;
        }
        IAngled toControl;

        internal void BindAngle(IAngled myCue) {
            if (toControl != null) {
                toControl.Changed -= MyDirection_Changed;
            }
            this.toControl = myCue;
            atbDirection.ChangeBindingTo(myCue, "Angle");
            if (myCue != null) {
                myCue.Changed += MyDirection_Changed;
            }
        }
        private void MyDirection_Changed() {
            atbDirection.UpdateFromBinding();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.atbDirection = new ZalraLix.UI.AdvancedTrackbar();
            this.SuspendLayout();
            // 
            // atbDirection
            // 
            this.atbDirection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.atbDirection.AppendString = null;
            this.atbDirection.BackColor = System.Drawing.Color.Transparent;
            this.atbDirection.FloatValue = 0f;
            this.atbDirection.FormatString = string.Empty;
            this.atbDirection.Location = new System.Drawing.Point(0, 0);
            this.atbDirection.Margin = new System.Windows.Forms.Padding(4);
            this.atbDirection.Maximum = 100f;
            this.atbDirection.Minimum = 0f;
            this.atbDirection.Name = ResourceStrings.DecodeString(-412236981);
            this.atbDirection.Scale = ScaleEnum.Linear;
            this.atbDirection.Size = new System.Drawing.Size(213, 37);
            this.atbDirection.TabIndex = 0;
            this.atbDirection.TextboxMultiplicator = 1f;
            // 
            // PositionedCueController
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.atbDirection);
            this.Name = ResourceStrings.DecodeString(-412236972);
            this.Size = new System.Drawing.Size(217, 173);
            this.ResumeLayout(false);
        }

        private IContainer components;
        private AdvancedTrackbar atbDirection;
    }
}
