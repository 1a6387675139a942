/*
 * Sets up the pro preferences panel: after the designer layout, the constructor ties the option
 * controls to named properties of GlobalSettings.CurrentUserSettings. Company branding is editable
 * only when the activation check passes; otherwise those fields are disabled and show a note
 * instead. The metadata editor is loaded once here, and its edits reach the settings only when the
 * host calls WritebackValues.
 */
namespace ZalraLix.UI
{
	using System.Windows.Forms;
	using ZalraLix;
	using ZalraLix.Export;
	using System.ComponentModel;
	using System.Linq;
	
	
	public partial class ProPreferences : UserControl
	{
		public ProPreferences()
		{
			this.InitializeComponent();
			
			this.showridinheader.ChangeBindingTo(GlobalSettings.CurrentUserSettings, "ShowRIDInVehicle");
			this.showfilenameinheader.ChangeBindingTo(GlobalSettings.CurrentUserSettings, "ShowFilenameInVehicle");
			this.setviewport_textbox.ChangeBindingTo(GlobalSettings.CurrentUserSettings, "ViewportSizeString");
			
			this.forceclockwisepitch.ChangeBindingTo(GlobalSettings.CurrentUserSettings, "ForceClockwisePitch");
			this.boxwingpitchsameaero.ChangeBindingTo(GlobalSettings.CurrentUserSettings, "BoxWingPitchSameAero");
			this.usesmoothness.ChangeBindingTo(GlobalSettings.CurrentUserSettings, "UseSmoothness");
            

			
			if (ActivationForm.IsKeyAccepted(MainForm.errorLogText))
			{
				// Only in this branch is the title bound, so edits to the text box flow into
				// CompanyTitleEmbed.
				this.companytitleembed.DataBindings.Add("Text", GlobalSettings.CurrentUserSettings, "CompanyTitleEmbed");
				this.companylogoembed.SetImage(GlobalSettings.GetInstance().CompanyLogoPNG);
			}
			else
			{
				// Disabling only the controls listed below keeps the rest of the preferences
				// usable without activation.
				this.companytitleembed.Text = L.Loc("(N/A for non-Director mode)");
				this.showridinheader.Text +=  L.Loc(" (will not work in non-Director mode).");
				this.companytitleembed.Enabled = false;
				this.showridinheader.Enabled = false;
				this.showfilenameinheader.Enabled = false;
			}
			
			this.metadataPrefsEditor1.SetValue ( GlobalSettings.CurrentUserSettings.MetadataPrefs );
			
			// Each list gets its own BindingList of every available field, sorted by UIText,
			// paired with the current CSV selection; the next line does the same for HTML.
			this.additionalexportfields.Value = new AddRemoveReorder<ExportDataDescription>.ValueDescription<ExportDataDescription>( new BindingList<ExportDataDescription>( ExportDataDescription.GetAllAvailable().OrderBy(a=>a.UIText).ToList() ) , GlobalSettings.CurrentUserSettings.ColumnsForCSV);
			this.additionalexportfields_html.Value = new AddRemoveReorder<ExportDataDescription>.ValueDescription<ExportDataDescription>( new BindingList<ExportDataDescription>( ExportDataDescription.GetAllAvailable().OrderBy(a=>a.UIText).ToList() ) , GlobalSettings.CurrentUserSettings.ColumnsForHTML);

			this.addparametertablepage.ChangeBindingTo(GlobalSettings.CurrentUserSettings, "AddCompanyParameterTablePageToPDFReports");
			this.addsidebarline.ChangeBindingTo(GlobalSettings.CurrentUserSettings, "AddCompanyParameterTableSidebarToPDFReports");
			this.allowtexblending.ChangeBindingTo(GlobalSettings.CurrentUserSettings, "AllowTexBlending");
		}
		
		/// <summary>
		/// Call this before leaving the page, or metadata edits are lost.
		/// </summary>
		public void WritebackValues()
		{
			this.metadataPrefsEditor1.WritebackValue();
		}
	}
}
