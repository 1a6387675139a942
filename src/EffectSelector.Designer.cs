using System;
using System.ComponentModel;
using System.Windows.Forms;

using ZalraLix.UI;

partial class EffectSelector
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EffectSelector));
        this.cancelButton = new System.Windows.Forms.Button();
        this.okButton = new System.Windows.Forms.Button();
        this.closeCue = new System.Windows.Forms.Button();
        this.effectLibrarybrowser1 = new EffectListView();
        this.SuspendLayout();
        // 
        // cancelButton
        // 
        resources.ApplyResources(this.cancelButton, "cancelButton");
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
        // 
        // okButton
        // 
        resources.ApplyResources(this.okButton, "okButton");
        this.okButton.Name = "okButton";
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new System.EventHandler(this.okButton_Click);
        // 
        // closeCue
        // 
        resources.ApplyResources(this.closeCue, "closeCue");
        this.closeCue.Name = "closeCue";
        this.closeCue.UseVisualStyleBackColor = true;
        this.closeCue.Click += new System.EventHandler((obj, evt) => { SetEditRequested(true); DialogResult = System.Windows.Forms.DialogResult.Cancel; });
        // 
        // effectLibrarybrowser1
        // 
        resources.ApplyResources(this.effectLibrarybrowser1, "effectLibrarybrowser1");
        this.effectLibrarybrowser1.TwoStepSelection = false;
        this.effectLibrarybrowser1.Name = "effectLibrarybrowser1";
        this.effectLibrarybrowser1.CueObject = null;
        this.effectLibrarybrowser1.SelectedEffectID = null;
        // 
        // EditEffectForm
        // 
        this.AcceptButton = this.okButton;
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        resources.ApplyResources(this, "$this");
        this.CancelButton = this.cancelButton;
        this.Controls.Add(this.effectLibrarybrowser1);
        this.Controls.Add(this.closeCue);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
        this.KeyPreview = true;
        this.Name = "EditEffectForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.VisibleChanged += new System.EventHandler((obj, evt) => { });
        this.KeyDown += (object sender, KeyEventArgs e) => { if (e.KeyCode == Keys.Escape) cancelButton_Click(sender, EventArgs.Empty); };
        this.ResumeLayout(false);
    }

    #endregion

    private Button cancelButton;
    private Button okButton;
    private Button closeCue;
    private bool effectOpened;
    private EffectListView effectLibrarybrowser1;
    private bool toggleClose = true;
    private readonly EffectsPanelPresenter effectLibrarybrowser;
    private readonly Func<OpenEffectEditorReturns> openEffectEditorFunction;
}
