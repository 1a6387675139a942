/*
 * Small dialog that offers two ways to export: an immediate export, or sound exported to a file
 * picked in a save dialog, which is the preselected option. The static IsOpen flag is raised on
 * construction and lowered when the form closes, and other code can read it. Pressing OK runs the
 * chosen export, clears Accepted and closes the form, so closing the form any other way leaves
 * Accepted true.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix;

[SuppressMessageAttribute( "Microsoft.Security", "CA2109:ReviewVisibleEventHandlers" ), 
 SuppressMessageAttribute( "Microsoft.Design", "CA1063:ImplementIDisposableCorrectly" )]
sealed class EditionSelectionForm : Form
{
    internal static bool 
        IsOpen;

    public bool Accepted;

    IContainer components;
    RadioButton radioButtonFireAndContinue;
    GroupBox groupBoxOptions;
    Button buttonOk;
    RadioButton radioButtonSave;
    InteractiveControl pictureLogo;
    LinkLabel linkLabelFolder;
    LinkLabel linkLabelEdition;

    [SuppressMessageAttribute( "Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods" )]
    [SuppressMessageAttribute( "Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope" )]
    public EditionSelectionForm() 
    {
        IsOpen = true;

        InitializeComponent();
        
        Accepted = true;

        // The edition link is still built in InitializeComponent but starts hidden.
        this.linkLabelEdition.Visible = false;
    }

    protected override void OnShown( EventArgs e ) => base.OnShown( e );

    protected override void OnFormClosed( FormClosedEventArgs e )
    {
        base.OnFormClosed( e );
        IsOpen = false;
    }

    /// <summary>
    /// When the save dialog yields a null or empty path nothing is exported. In the save branch
    /// IsOpen is lowered before closing either way, and OnFormClosed lowers it again.
    /// </summary>
    void Export( object sender, EventArgs e )
    {
        if( radioButtonFireAndContinue.Checked )
        {
            Tool.ImmediateExport();
        }
        else
        {
            string save = ControlHelpers.ShowSaveDialog( ResourceStrings.DecodeString( -412232152 ) );

            if( !save.IsNullOrEmpty() )
            {
                Tool.ExportSound( save );
            }
            IsOpen = false;
        }

        Accepted = false;
        base.Close();
    }

    void linkLabelFolder_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
    {
        SystemActions.OpenFolderByMode();
    }

    [SuppressMessage( "Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "components" )]
    protected override void Dispose( bool disposing )
    {
        if( disposing && components != null )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    /// <summary>
    /// Each control takes its layout from the form's resources, keyed by a decoded name that also
    /// becomes the control's Name.
    /// </summary>
    void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager( typeof( EditionSelectionForm ) );
        this.radioButtonFireAndContinue = new RadioButton();
        this.groupBoxOptions = new GroupBox();
        this.linkLabelEdition = new LinkLabel();
        this.linkLabelFolder = new LinkLabel();
        this.pictureLogo = new InteractiveControl();
        this.buttonOk = new Button();
        this.radioButtonSave = new RadioButton();
        this.groupBoxOptions.SuspendLayout();
        ( (ISupportInitialize)this.pictureLogo ).BeginInit();
        this.SuspendLayout();
        // 
        // radioButtonFireAndContinue
        // 
        resources.ApplyResources( this.radioButtonFireAndContinue, ResourceStrings.DecodeString( -412232000 ) );
        this.radioButtonFireAndContinue.Name = ResourceStrings.DecodeString( -412232000 );
        this.radioButtonFireAndContinue.UseVisualStyleBackColor = true;
        // 
        // groupBoxOptions
        // 
        this.groupBoxOptions.Controls.Add( this.linkLabelEdition );
        this.groupBoxOptions.Controls.Add( this.linkLabelFolder );
        this.groupBoxOptions.Controls.Add( this.pictureLogo );
        this.groupBoxOptions.Controls.Add( this.buttonOk );
        this.groupBoxOptions.Controls.Add( this.radioButtonSave );
        this.groupBoxOptions.Controls.Add( this.radioButtonFireAndContinue );
        resources.ApplyResources( this.groupBoxOptions, ResourceStrings.DecodeString( -412349934 ) );
        this.groupBoxOptions.Name = ResourceStrings.DecodeString( -412349934 );
        this.groupBoxOptions.TabStop = false;
        // 
        // linkLabelEdition
        // 
        resources.ApplyResources( this.linkLabelEdition, ResourceStrings.DecodeString( -412231984 ) );
        this.linkLabelEdition.Name = ResourceStrings.DecodeString( -412231984 );
        this.linkLabelEdition.TabStop = true;
        this.linkLabelEdition.LinkClicked += ( sender, e ) =>
            SystemActions.OpenLink( ResourceStrings.DecodeString( -412231992 ) + ( (ZalraLixShared.EditionEnum)1 ).ToString() + ResourceStrings.DecodeString( -412303241 ) );
        // 
        // linkLabelFolder
        // 
        resources.ApplyResources( this.linkLabelFolder, ResourceStrings.DecodeString( -412347101 ) );
        this.linkLabelFolder.Name = ResourceStrings.DecodeString( -412347101 );
        this.linkLabelFolder.TabStop = true;
        this.linkLabelFolder.LinkClicked += new LinkLabelLinkClickedEventHandler( this.linkLabelFolder_LinkClicked );
        // 
        // pictureLogo
        // 
        this.pictureLogo.BackColor = Color.Transparent;
        this.pictureLogo.Cursor = Cursors.Hand;
        this.pictureLogo.SetHoverImage( (Image)resources.GetObject( ResourceStrings.DecodeString( -412345082 ) ) );
        resources.ApplyResources( this.pictureLogo, ResourceStrings.DecodeString( -412344966 ) );
        this.pictureLogo.Name = ResourceStrings.DecodeString( -412344966 );
        this.pictureLogo.SetNormalImage( (Image)resources.GetObject( ResourceStrings.DecodeString( -412345047 ) ) );
        this.pictureLogo.TabStop = false;
        // 
        // buttonOk
        // 
        resources.ApplyResources( this.buttonOk, ResourceStrings.DecodeString( -412329888 ) );
        this.buttonOk.Name = ResourceStrings.DecodeString( -412329888 );
        this.buttonOk.UseVisualStyleBackColor = true;
        this.buttonOk.Click += new EventHandler( this.Export );
        // 
        // radioButtonSave
        // 
        resources.ApplyResources( this.radioButtonSave, ResourceStrings.DecodeString( -412231947 ) );
        this.radioButtonSave.Checked = true;
        this.radioButtonSave.Name = ResourceStrings.DecodeString( -412231947 );
        this.radioButtonSave.TabStop = true;
        this.radioButtonSave.UseVisualStyleBackColor = true;
        // 
        // EditionSelectionForm
        // 
        resources.ApplyResources( this, ResourceStrings.DecodeString( -412291851 ) );
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add( this.groupBoxOptions );
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStrings.DecodeString( -412232062 );
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.groupBoxOptions.ResumeLayout( false );
        this.groupBoxOptions.PerformLayout();
        ( (ISupportInitialize)this.pictureLogo ).EndInit();
        this.ResumeLayout( false );
    }
}
