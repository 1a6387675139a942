/*
 * Edits an AutoSequence through bound controls: SetSequence hands the model to BindSequence, which
 * moves the Changed subscription from the previous model to the new one and rebinds the trackbars,
 * cue controllers and combo boxes. Changes raised by the model flow back through
 * OnSequenceChanged, which refreshes only the two trackbars from their bindings.
 */
using System;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;

//Control to edit the settings of an AutoSequence
internal sealed class AutoSequenceEditor:UserControl
{
    private AutoSequence _model;
    private System.ComponentModel.IContainer components;
    private Label label1;
    private AdvancedTrackbar advStart;
    private Label label3;
    private AdvancedTrackbar advEnd;
    private PositionedCueController cueTimeStart;
    private Label label4;
    private PositionedCueController cueTimeEnd;
    private EnumComboBox cboTime;
    private EnumComboBox cboType;
    private Label label5;
    private Label label6;
    public AutoSequenceEditor() {
        InitializeComponent();
    }
    public void SetSequence(AutoSequence a) {
        BindSequence(a);
    }
    protected AutoSequence GetSequence() {
        return _model;
    }
    protected void BindSequence(AutoSequence a) {
        // Unhooking the previous model first stops an old sequence from refreshing this editor
        // after it has been replaced.
        if (_model!=null) {
            _model.Changed-=new BaseModel.ChangedDelegate(OnSequenceChanged);
        }
        _model=a;
        // A null model only detaches; the controls keep whatever bindings they already had.
        if (_model!=null) {
            _model.Changed+=new BaseModel.ChangedDelegate(OnSequenceChanged);
            advStart.ChangeBindingTo(_model,"Count");
            advEnd.ChangeBindingTo(_model,"FireDuration");
            cueTimeStart.BindAngle(a.Start);
            cueTimeEnd.BindAngle(a.End);
            cboTime.ChangeBindingTo(_model,"Timing",_model.Timing.GetType());
            // The Type combo is bound only for Stepper sequences; for any other sequence it is
            // left unbound and hidden together with label6.
            if (_model is Stepper) {
                var st=_model as Stepper;
                cboType.ChangeBindingTo(st,"Type",st.Type.GetType());
            }
            cboType.Visible=label6.Visible=_model is Stepper;
        }
    }
    private void OnSequenceChanged() {
        advStart.UpdateFromBinding();
        advEnd.UpdateFromBinding();
    }
    private void OnStartValueChanged() {
    }
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #region Component Designer generated code
    /// <summary>
    /// advStart is limited to 2 through 50 and advEnd to 0 through 60 with two decimal places.
    /// </summary>
    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoSequenceEditor));
        this.label1 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.label4 = new System.Windows.Forms.Label();
        this.label5 = new System.Windows.Forms.Label();
        this.label6 = new System.Windows.Forms.Label();
        this.cboType = new ZalraLix.UI.EnumComboBox();
        this.cboTime = new ZalraLix.UI.EnumComboBox();
        this.cueTimeEnd = new ZalraLix.UI.PositionedCueController();
        this.cueTimeStart = new ZalraLix.UI.PositionedCueController();
        this.advEnd = new ZalraLix.UI.AdvancedTrackbar();
        this.advStart = new ZalraLix.UI.AdvancedTrackbar();
        this.SuspendLayout();
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        // 
        // label3
        // 
        resources.ApplyResources(this.label3, "label3");
        this.label3.Name = "label3";
        // 
        // label4
        // 
        resources.ApplyResources(this.label4, "label4");
        this.label4.Name = "label4";
        // 
        // label5
        // 
        resources.ApplyResources(this.label5, "label5");
        this.label5.Name = "label5";
        // 
        // label6
        // 
        resources.ApplyResources(this.label6, "label6");
        this.label6.Name = "label6";
        // 
        // cboType
        // 
        resources.ApplyResources(this.cboType, "cboType");
        this.cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboType.FormattingEnabled = true;
        this.cboType.Name = "cboType";
        // 
        // cboTime
        // 
        resources.ApplyResources(this.cboTime, "cboTime");
        this.cboTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboTime.FormattingEnabled = true;
        this.cboTime.Name = "cboTime";
        // 
        // cueTimeEnd
        // 
        resources.ApplyResources(this.cueTimeEnd, "cueTimeEnd");
        this.cueTimeEnd.BackColor = System.Drawing.SystemColors.Control;
        this.cueTimeEnd.Name = "cueTimeEnd";
        // 
        // cueTimeStart
        // 
        resources.ApplyResources(this.cueTimeStart, "cueTimeStart");
        this.cueTimeStart.BackColor = System.Drawing.SystemColors.Control;
        this.cueTimeStart.Name = "cueTimeStart";
        // 
        // advEnd
        // 
        resources.ApplyResources(this.advEnd, "advEnd");
        this.advEnd.AppendString = null;
        this.advEnd.BackColor = System.Drawing.Color.Transparent;
        this.advEnd.DecimalPlaces = 2;
        this.advEnd.FloatValue = 0F;
        this.advEnd.FormatString = "";
        this.advEnd.Maximum = 60F;
        this.advEnd.Minimum = 0F;
        this.advEnd.Name = "advEnd";
        this.advEnd.Scale = ZalraLix.UI.ScaleEnum.x1;
        this.advEnd.TextboxMultiplicator = 1F;
        // 
        // advStart
        // 
        resources.ApplyResources(this.advStart, "advStart");
        this.advStart.AppendString = null;
        this.advStart.BackColor = System.Drawing.Color.Transparent;
        this.advStart.FloatValue = 2F;
        this.advStart.FormatString = "";
        this.advStart.Maximum = 50F;
        this.advStart.Minimum = 2F;
        this.advStart.Name = "advStart";
        this.advStart.Scale = ZalraLix.UI.ScaleEnum.x1;
        this.advStart.TextboxMultiplicator = 1F;
        this.advStart.ValueChanged += new Action(this.OnStartValueChanged);
        // 
        // AutoSequenceEditor
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        this.Controls.Add(this.label6);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.cboType);
        this.Controls.Add(this.cboTime);
        this.Controls.Add(this.cueTimeEnd);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.cueTimeStart);
        this.Controls.Add(this.advEnd);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.advStart);
        this.Controls.Add(this.label1);
        this.Name = "AutoSequenceSetupControl";
        resources.ApplyResources(this, "$this");
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
}
