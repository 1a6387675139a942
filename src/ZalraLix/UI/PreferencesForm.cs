/*
 * Lets the user edit a UserSettings object in place. The checkboxes and the speed trackbar are
 * bound to named settings properties and write through as they change. The quality and video radio
 * groups are seeded from the settings in the constructor and written back only in the FormClosing
 * handler. The OK button and the Escape key both call Close, so that handler runs on either path.
 * Two read-only flags record whether graphics or timeline settings changed, for code outside the
 * form to check once it has closed.
 */
using System;
using ZalraLix.Graphics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalraLix.UI {
    public class PreferencesForm : Form {

        /// <summary>
        /// The object passed to the constructor; the bindings and the closing handler both write
        /// into it.
        /// </summary>
        private UserSettings Settings;
        private GraphicsQuality.Preset initialQuality;

        /// <summary>
        /// Bindings are attached before the change flags are reset, so any ValueChanged raised
        /// while binding is cleared.
        /// </summary>
        public PreferencesForm(UserSettings settings) {
            this.Settings = settings;
            InitializeComponent();
            myTableBallsGrouser.ChangeBindingTo(settings, "BallsUseGrouser");
            myTableBallsEnableBallCollision.ChangeBindingTo(settings, "BallsEnableBallCollision");
            atbSimulationSpeed.ChangeBindingTo(settings, "Speed");
            checkGrouser.ChangeBindingTo(settings, "BallsUseHighContrastTexture");
            myTableBallsIsTransparentCheckbox.ChangeBindingTo(settings, "BallsAreTransparent");
            myTableBallsIsShadowedCheckbox.ChangeBindingTo(settings, "BallsDisplayShadows");
            GraphicsPreferencesChanged = false;
            TimelinePreferencesChanged = false;
            // Kept to tell on closing whether the quality preset really changed, rather than just
            // being reselected.
            initialQuality = settings.Quality;
            // Exactly one quality radio is checked here. For example, a High preset checks
            // radioHigh, and if it is left alone, closing writes High back, so the graphics flag
            // stays false.
            if (settings.Quality == GraphicsQuality.Preset.VeryHigh) {
                radioUltra.Checked = true;
            } else if (settings.Quality == GraphicsQuality.Preset.High) {
                radioHigh.Checked = true;
            } else if (settings.Quality == GraphicsQuality.Preset.Medium) {
                radioQualityMedium.Checked = true;
            } else {
                // Any preset other than the three named ones shows as Low.
                radioLow.Checked = true;
            }
            if (settings.VideoRenderingMode == VideoRenderingModeEnum.q480p) {
                radio480P.Checked = true;
            } else if (settings.VideoRenderingMode == VideoRenderingModeEnum.q720p) {
                radio720P.Checked = true;
            } else {
                // Any mode other than 480p or 720p shows as 1080p, and closing writes that back as
                // 1080p.
                radio1080P.Checked = true;
            }
            // These two are bound after the flags are reset, but neither control has a handler
            // that sets a flag, so their place in the order does not matter.
            checkNewTableRequiredPrompt.ChangeBindingTo(settings, "RequireNewTablePrompt");
            checkAntiAliasing.ChangeBindingTo(settings, "AntiAliasing");
        }
        /// <summary>
        /// Set true by a quality preset change on closing or by any checkGrouser toggle; nothing in
        /// the form sets it back to false after construction.
        /// </summary>
        public bool GraphicsPreferencesChanged {
            get;
            private set;
        }
        
        /// <summary>
        /// Set only by the speed trackbar's ValueChanged handler.
        /// </summary>
        public bool TimelinePreferencesChanged {
            get;
            private set;
        }
        
        /// <summary>
        /// Radio selections are written back only on closing; the checkboxes and speed trackbar are
        /// bound and update settings directly.
        /// </summary>
        void PreferencesForm_FormClosing(object sender, FormClosingEventArgs e) {
            // If no quality radio were checked, Quality would keep its current value. Choosing
            // High and then going back to the starting Low writes Low, which equals
            // initialQuality, so no flag is set.
            if (radioUltra.Checked) {
                Settings.Quality = GraphicsQuality.Preset.VeryHigh;
            } else if (radioHigh.Checked) {
                Settings.Quality = GraphicsQuality.Preset.High;
            } else if (radioQualityMedium.Checked) {
                Settings.Quality = GraphicsQuality.Preset.Medium;
            } else if (radioLow.Checked) {
                Settings.Quality = GraphicsQuality.Preset.Low;
            }
            // Only a real preset change marks graphics as changed.
            if (Settings.Quality != initialQuality) {
                GraphicsPreferencesChanged = true;
            }
            // Unlike quality, the video mode is written back without setting any change flag.
            if (radio480P.Checked) {
                Settings.VideoRenderingMode = VideoRenderingModeEnum.q480p;
            } else if (radio720P.Checked) {
                Settings.VideoRenderingMode = VideoRenderingModeEnum.q720p;
            } else {
                Settings.VideoRenderingMode = VideoRenderingModeEnum.q1080p;
            }
        }

        /// <summary>
        /// Unchecking asks for confirmation and re-checks on anything but Yes; re-checking raises
        /// this handler again, and either way graphics are marked changed.
        /// </summary>
        void CheckGrouser_CheckedChanged(object sender, EventArgs e) {
            if (!checkGrouser.Checked) {
                if (MessageBox.Show(L.Loc("Switching from lensed to smooth cues while a game is in progress will invalidate all the shots that you've done. Are you sure you want to do this?"), "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
                    checkGrouser.Checked = true;
                }
            }
            GraphicsPreferencesChanged = true;
        }

        /// <summary>
        /// Any speed change, even one reverted later, marks the timeline as changed.
        /// </summary>
        void atbSimulationSpeed_ValueChanged() {
            TimelinePreferencesChanged = true;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The trackbar's ValueChanged is wired here, before the constructor binds the trackbar, so
        /// any event raised while binding is cleared by the flag reset that follows. The speed
        /// range is 14 to 30, starting at 14. KeyPreview lets the form see Escape even when a child
        /// control has focus.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesForm));
            this.groupQuality = new System.Windows.Forms.GroupBox();
            this.radioUltra = new System.Windows.Forms.RadioButton();
            this.radioLow = new System.Windows.Forms.RadioButton();
            this.radioQualityMedium = new System.Windows.Forms.RadioButton();
            this.radioHigh = new System.Windows.Forms.RadioButton();
            this.buttonOk = new System.Windows.Forms.Button();
            this.groupTableBalls = new System.Windows.Forms.GroupBox();
            this.myTableBallsIsTransparentCheckbox = new ZalraLix.UI.MyCheckbox();
            this.myTableBallsEnableBallCollision = new ZalraLix.UI.MyCheckbox();
            this.myTableBallsGrouser = new ZalraLix.UI.MyCheckbox();
            this.groupVideoQuality = new System.Windows.Forms.GroupBox();
            this.radio1080P = new System.Windows.Forms.RadioButton();
            this.radio720P = new System.Windows.Forms.RadioButton();
            this.radio480P = new System.Windows.Forms.RadioButton();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.groupMisc = new System.Windows.Forms.GroupBox();
            this.checkAntiAliasing = new ZalraLix.UI.MyCheckbox();
            this.checkNewTableRequiredPrompt = new ZalraLix.UI.MyCheckbox();
            this.checkGrouser = new ZalraLix.UI.MyCheckbox();
            this.myTableBallsIsShadowedCheckbox = new ZalraLix.UI.MyCheckbox();
            this.groupSimulationSpeed = new System.Windows.Forms.GroupBox();
            this.atbSimulationSpeed = new ZalraLix.UI.AdvancedTrackbar();
            this.groupQuality.SuspendLayout();
            this.groupTableBalls.SuspendLayout();
            this.groupVideoQuality.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.groupMisc.SuspendLayout();
            this.groupSimulationSpeed.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupQuality
            // 
            resources.ApplyResources(this.groupQuality, ResourceStrings.DecodeString(-412349934));
            this.groupQuality.Controls.Add(this.radioUltra);
            this.groupQuality.Controls.Add(this.radioLow);
            this.groupQuality.Controls.Add(this.radioQualityMedium);
            this.groupQuality.Controls.Add(this.radioHigh);
            this.groupQuality.Name = ResourceStrings.DecodeString(-412349934);
            this.groupQuality.TabStop = false;
            // 
            // radioUltra
            // 
            resources.ApplyResources(this.radioUltra, ResourceStrings.DecodeString(-412237221));
            this.radioUltra.Name = ResourceStrings.DecodeString(-412237221);
            this.radioUltra.TabStop = true;
            this.radioUltra.UseVisualStyleBackColor = true;
            // 
            // radioLow
            // 
            resources.ApplyResources(this.radioLow, ResourceStrings.DecodeString(-412237205));
            this.radioLow.Name = ResourceStrings.DecodeString(-412237205);
            this.radioLow.TabStop = true;
            this.radioLow.UseVisualStyleBackColor = true;
            // 
            // radioQualityMedium
            // 
            resources.ApplyResources(this.radioQualityMedium, ResourceStrings.DecodeString(-412237188));
            this.radioQualityMedium.Name = ResourceStrings.DecodeString(-412237188);
            this.radioQualityMedium.TabStop = true;
            this.radioQualityMedium.UseVisualStyleBackColor = true;
            // 
            // radioHigh
            // 
            resources.ApplyResources(this.radioHigh, ResourceStrings.DecodeString(-412237300));
            this.radioHigh.Name = ResourceStrings.DecodeString(-412237300);
            this.radioHigh.TabStop = true;
            this.radioHigh.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, ResourceStrings.DecodeString(-412329888));
            this.buttonOk.Name = ResourceStrings.DecodeString(-412329888);
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += (a, b) => {
                this.Close();
            };
            // 
            // groupTableBalls
            // 
            resources.ApplyResources(this.groupTableBalls, ResourceStrings.DecodeString(-412349918));
            this.groupTableBalls.Controls.Add(this.myTableBallsIsTransparentCheckbox);
            this.groupTableBalls.Controls.Add(this.myTableBallsEnableBallCollision);
            this.groupTableBalls.Controls.Add(this.myTableBallsGrouser);
            this.groupTableBalls.Name = ResourceStrings.DecodeString(-412349918);
            this.groupTableBalls.TabStop = false;
            // 
            // myTableBallsIsTransparentCheckbox
            // 
            resources.ApplyResources(this.myTableBallsIsTransparentCheckbox, ResourceStrings.DecodeString(-412237281));
            this.myTableBallsIsTransparentCheckbox.Name = ResourceStrings.DecodeString(-412237281);
            this.myTableBallsIsTransparentCheckbox.UseVisualStyleBackColor = true;
            // 
            // myTableBallsEnableBallCollision
            // 
            resources.ApplyResources(this.myTableBallsEnableBallCollision, ResourceStrings.DecodeString(-412237279));
            this.myTableBallsEnableBallCollision.Name = ResourceStrings.DecodeString(-412237279);
            this.myTableBallsEnableBallCollision.UseVisualStyleBackColor = true;
            // 
            // myTableBallsGrouser
            // 
            resources.ApplyResources(this.myTableBallsGrouser, ResourceStrings.DecodeString(-412237110));
            this.myTableBallsGrouser.Name = ResourceStrings.DecodeString(-412237110);
            this.myTableBallsGrouser.UseVisualStyleBackColor = true;
            // 
            // groupVideoQuality
            // 
            resources.ApplyResources(this.groupVideoQuality, ResourceStrings.DecodeString(-412237097));
            this.groupVideoQuality.Controls.Add(this.radio1080P);
            this.groupVideoQuality.Controls.Add(this.radio720P);
            this.groupVideoQuality.Controls.Add(this.radio480P);
            this.groupVideoQuality.Name = ResourceStrings.DecodeString(-412237097);
            this.groupVideoQuality.TabStop = false;
            // 
            // radio1080P
            // 
            resources.ApplyResources(this.radio1080P, ResourceStrings.DecodeString(-412237081));
            this.radio1080P.Name = ResourceStrings.DecodeString(-412237081);
            this.radio1080P.TabStop = true;
            this.radio1080P.UseVisualStyleBackColor = true;
            // 
            // radio720P
            // 
            resources.ApplyResources(this.radio720P, ResourceStrings.DecodeString(-412237064));
            this.radio720P.Name = ResourceStrings.DecodeString(-412237064);
            this.radio720P.TabStop = true;
            this.radio720P.UseVisualStyleBackColor = true;
            // 
            // radio480P
            // 
            resources.ApplyResources(this.radio480P, ResourceStrings.DecodeString(-412237169));
            this.radio480P.Name = ResourceStrings.DecodeString(-412237169);
            this.radio480P.TabStop = true;
            this.radio480P.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, ResourceStrings.DecodeString(-412237182));
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Name = ResourceStrings.DecodeString(-412237182);
            this.tabControl.SelectedIndex = 0;
            // 
            // tabGeneral
            // 
            resources.ApplyResources(this.tabGeneral, ResourceStrings.DecodeString(-412237165));
            this.tabGeneral.Controls.Add(this.groupMisc);
            this.tabGeneral.Controls.Add(this.checkGrouser);
            this.tabGeneral.Controls.Add(this.myTableBallsIsShadowedCheckbox);
            this.tabGeneral.Controls.Add(this.groupSimulationSpeed);
            this.tabGeneral.Controls.Add(this.groupQuality);
            this.tabGeneral.Controls.Add(this.groupVideoQuality);
            this.tabGeneral.Controls.Add(this.groupTableBalls);
            this.tabGeneral.Name = ResourceStrings.DecodeString(-412237165);
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // groupMisc
            // 
            resources.ApplyResources(this.groupMisc, ResourceStrings.DecodeString(-412237150));
            this.groupMisc.Controls.Add(this.checkAntiAliasing);
            this.groupMisc.Controls.Add(this.checkNewTableRequiredPrompt);
            this.groupMisc.Name = ResourceStrings.DecodeString(-412237150);
            this.groupMisc.TabStop = false;
            // 
            // checkAntiAliasing
            // 
            resources.ApplyResources(this.checkAntiAliasing, ResourceStrings.DecodeString(-412237134));
            this.checkAntiAliasing.Name = ResourceStrings.DecodeString(-412237134);
            this.checkAntiAliasing.UseVisualStyleBackColor = true;
            // 
            // checkNewTableRequiredPrompt
            // 
            resources.ApplyResources(this.checkNewTableRequiredPrompt, ResourceStrings.DecodeString(-412234430));
            this.checkNewTableRequiredPrompt.Name = ResourceStrings.DecodeString(-412234430);
            this.checkNewTableRequiredPrompt.UseVisualStyleBackColor = true;
            // 
            // checkGrouser
            // 
            resources.ApplyResources(this.checkGrouser, ResourceStrings.DecodeString(-412234412));
            this.checkGrouser.Name = ResourceStrings.DecodeString(-412234412);
            this.checkGrouser.UseVisualStyleBackColor = true;
            this.checkGrouser.CheckedChanged += new System.EventHandler(this.CheckGrouser_CheckedChanged);
            // 
            // myTableBallsIsShadowedCheckbox
            // 
            resources.ApplyResources(this.myTableBallsIsShadowedCheckbox, ResourceStrings.DecodeString(-412234392));
            this.myTableBallsIsShadowedCheckbox.Name = ResourceStrings.DecodeString(-412234392);
            this.myTableBallsIsShadowedCheckbox.UseVisualStyleBackColor = true;
            // 
            // groupSimulationSpeed
            // 
            resources.ApplyResources(this.groupSimulationSpeed, ResourceStrings.DecodeString(-412234379));
            this.groupSimulationSpeed.Controls.Add(this.atbSimulationSpeed);
            this.groupSimulationSpeed.Name = ResourceStrings.DecodeString(-412234379);
            this.groupSimulationSpeed.TabStop = false;
            // 
            // atbSimulationSpeed
            // 
            resources.ApplyResources(this.atbSimulationSpeed, ResourceStrings.DecodeString(-412234491));
            this.atbSimulationSpeed.AppendString = ResourceStrings.DecodeString(-412234453);
            this.atbSimulationSpeed.BackColor = System.Drawing.Color.Transparent;
            this.atbSimulationSpeed.FloatValue = 14f;
            this.atbSimulationSpeed.FormatString = string.Empty;
            this.atbSimulationSpeed.Maximum = 30f;
            this.atbSimulationSpeed.Minimum = 14f;
            this.atbSimulationSpeed.Name = ResourceStrings.DecodeString(-412234491);
            this.atbSimulationSpeed.Scale = ScaleEnum.Linear;
            this.atbSimulationSpeed.TextboxMultiplicator = 1f;
            this.atbSimulationSpeed.ValueChanged += this.atbSimulationSpeed_ValueChanged;
            // 
            // PreferencesForm
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = ResourceStrings.DecodeString(-412234464);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PreferencesForm_FormClosing);
            this.KeyDown += (a, b) => {
                if (b.KeyCode == Keys.Escape) {
                    this.Close();
                }
            };
            this.groupQuality.ResumeLayout(false);
            this.groupQuality.PerformLayout();
            this.groupTableBalls.ResumeLayout(false);
            this.groupTableBalls.PerformLayout();
            this.groupVideoQuality.ResumeLayout(false);
            this.groupVideoQuality.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            this.groupMisc.ResumeLayout(false);
            this.groupMisc.PerformLayout();
            this.groupSimulationSpeed.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Dispose only disposes this container when it is not null.
        /// </summary>
        private IContainer components;
        private GroupBox groupQuality;
        private RadioButton radioLow;
        private RadioButton radioQualityMedium;
        private RadioButton radioHigh;
        private Button buttonOk;
        private GroupBox groupTableBalls;
        private MyCheckbox myTableBallsGrouser;
        private MyCheckbox myTableBallsEnableBallCollision;
        private GroupBox groupVideoQuality;
        private RadioButton radio1080P;
        private RadioButton radio720P;
        private RadioButton radio480P;
        private RadioButton radioUltra;
        private TabControl tabControl;
        private TabPage tabGeneral;
        private GroupBox groupSimulationSpeed;
        private AdvancedTrackbar atbSimulationSpeed;
        private MyCheckbox myTableBallsIsTransparentCheckbox;
        private MyCheckbox myTableBallsIsShadowedCheckbox;
        private MyCheckbox checkGrouser;
        private GroupBox groupMisc;
        private MyCheckbox checkAntiAliasing;
        private MyCheckbox checkNewTableRequiredPrompt;
    }
}
