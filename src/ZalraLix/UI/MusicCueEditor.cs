/*
 * Lets the user edit one MusicCue: assigning Cue rebinds the AdvancedTrackbar to the cue's Volume,
 * and three buttons set HeightInTracks to 1, 2 or 4, each followed by NotifyChanged.
 */
namespace ZalraLix.UI
{
    using ZalraLix;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Edits a music cue: the trackbar is bound to its Volume and three buttons set its
    /// display height.
    /// </summary>
    public class MusicCueEditor : UserControl
    {
        /// <summary>
        /// Read by all three button handlers; the trackbar keeps its own binding, so after Cue is
        /// set to null the two can refer to different cues.
        /// </summary>
        private MusicCue cue;
        private IContainer components;
        private AdvancedTrackbar advancedTrackbar1;
        private Label label1;
        private Label label2;
        private Button button1;
        private Button button2;
        private Button button3;

        public MusicCueEditor()
        {
            this.InitializeComponent();
        }

        public MusicCue Cue
        {
            get
            {
                return this.cue;
            }
            set
            {
                this.cue = value;
                // Setting null keeps the trackbar bound to the previous cue.
                if (value != null)
                {
                    this.advancedTrackbar1.ChangeBindingTo(value, "Volume");
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The cue is not null-checked; clicking before Cue is set throws.
            this.cue.HeightInTracks = 1f;
            // NotifyChanged runs after the assignment so listeners see the new height.
            this.cue.NotifyChanged();
        }

        /// <summary>
        /// Same steps as button1, with height 2.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            this.cue.HeightInTracks = 2f;
            this.cue.NotifyChanged();
        }

        /// <summary>
        /// Same steps as button1, with height 4.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            this.cue.HeightInTracks = 4f;
            this.cue.NotifyChanged();
        }

        /// <summary>
        /// Placement and text of every child come from the resource file through ApplyResources;
        /// the trackbar range is fixed here at 0 to 1 on a linear scale.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(MusicCueEditor));
            this.label1 = new Label();
            this.label2 = new Label();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.advancedTrackbar1 = new AdvancedTrackbar();
            base.SuspendLayout();
            manager.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            manager.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            manager.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            manager.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            manager.ApplyResources(this.button3, "button3");
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            manager.ApplyResources(this.advancedTrackbar1, "advancedTrackbar1");
            this.advancedTrackbar1.AppendString = "";
            this.advancedTrackbar1.BackColor = Color.Transparent;
            this.advancedTrackbar1.FloatValue = 0f;
            this.advancedTrackbar1.FormatString = string.Empty;
            this.advancedTrackbar1.Maximum = 1f;
            this.advancedTrackbar1.Minimum = 0f;
            this.advancedTrackbar1.Name = "advancedTrackbar1";
            this.advancedTrackbar1.Scale = ScaleEnum.Linear;
            this.advancedTrackbar1.TextboxMultiplicator = 100f;
            manager.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.None;
            base.Controls.Add(this.button3);
            base.Controls.Add(this.button2);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.advancedTrackbar1);
            base.Name = "MusicCueEditor";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
