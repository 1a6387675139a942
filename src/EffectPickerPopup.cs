/*
 * Popup that shows the user-editable effects of a firework effect library in an editor control.
 * The constructor fills the editor from the library. OK passes the library to the editor and
 * closes the popup. Cancel only closes it. Export runs an export job over the effects checked in
 * the editor, together with the show given at construction.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ZalraLix.Effects;
using ZalraLix.UI;
using ZalraLix.UI.Effect_Editing;

internal sealed class EffectPickerPopup : ZalraLixPopup
{
    #region Fields

    private readonly FireworkEffectLibrary _library;
    private readonly FireworkShow _mw;

    private System.ComponentModel.IContainer components;
    private FireworkDatabaseEditor fireworkEffectChooser1;
    private Button okButton;
    private Button cancelButton;
    private Button exportButton;

    #endregion

    #region Constructors and Destructors

    public EffectPickerPopup(FireworkShow mw, FireworkEffectLibrary msb, MetadataPreferences mp)
    {
        InitializeComponent();
        _mw = mw;
        _library = msb;

        // HasEffects runs the same query, so it tells whether this list would be empty.
        fireworkEffectChooser1.FillItems(GetPyrotechs(msb), mp);
    }

    private static IList<FireworkEffect> GetPyrotechs(FireworkEffectLibrary fwr)
    {
        return fwr.GetUserEditableEffects();
    }

    #endregion

    #region Methods

    private void FireworkEffectChooser1DoubleClick(object sender, System.EventArgs e)
    {
    }

    private void CreateNewEffect(object sender, System.EventArgs e)
    {
        // Close follows the editor call, so the popup closes once that call returns.
        fireworkEffectChooser1.CopyControl(_library);
        Close();
    }

    #endregion

    internal static bool HasEffects(FireworkEffectLibrary library)
    {
        return GetPyrotechs(library).Count > 0;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EffectPickerPopup));
        fireworkEffectChooser1 = new FireworkDatabaseEditor();
        okButton = new Button();
        cancelButton = new Button();
        exportButton = new Button();
        SuspendLayout();
        // 
        // fireworkEffectChooser1
        // 
        resources.ApplyResources(fireworkEffectChooser1, ResourceStrings.DecodeString(-412341039));
        fireworkEffectChooser1.Name = ResourceStrings.DecodeString(-412341039);
        // 
        // okButton
        // 
        resources.ApplyResources(okButton, ResourceStrings.DecodeString(-412349479));
        okButton.Name = ResourceStrings.DecodeString(-412349479);
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += CreateNewEffect;
        // 
        // cancelButton
        // 
        resources.ApplyResources(cancelButton, ResourceStrings.DecodeString(-412348180));
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Name = ResourceStrings.DecodeString(-412348180);
        cancelButton.UseVisualStyleBackColor = true;
        cancelButton.Click += (sender, e) => Close();
        // 
        // exportButton
        // 
        resources.ApplyResources(exportButton, ResourceStrings.DecodeString(-412341003));
        exportButton.Name = ResourceStrings.DecodeString(-412341003);
        exportButton.UseVisualStyleBackColor = true;
        exportButton.Click += (sender, e) => FireworkExportJob.Run(fireworkEffectChooser1.GetCheckedEffects(), _mw);
        // 
        // EffectPickerPopup
        // 
        AcceptButton = okButton;
        resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = cancelButton;
        Controls.Add(exportButton);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        Controls.Add(fireworkEffectChooser1);
        FormBorderStyle = FormBorderStyle.Sizable;
        MaximizeBox = true;
        Name = ResourceStrings.DecodeString(-412341096);
        SizeGripStyle = SizeGripStyle.Show;
        ResumeLayout(false);
    }
}
