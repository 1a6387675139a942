namespace ZalraLix.UI
{
	partial class ProPreferences
	{
		private System.ComponentModel.IContainer components = null;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProPreferences));
			this.companytitle_label = new System.Windows.Forms.Label();
			this.metadata_groupbox = new System.Windows.Forms.GroupBox();
			this.metadataPrefsEditor1 = new MetadataPrefsEditor();
			this.companytitleembed = new System.Windows.Forms.TextBox();
			this.csvexport_groupbox = new System.Windows.Forms.GroupBox();
			this.additionalexportfields = new ZalraLix.Export.AddRemoveReorderExportDataFields();
			this.usesmoothness = new MyCheckbox();
			this.showfilenameinheader = new MyCheckbox();
			this.showridinheader = new MyCheckbox();
			this.htmlexport_groupbox = new System.Windows.Forms.GroupBox();
			this.additionalexportfields_html = new ZalraLix.Export.AddRemoveReorderExportDataFields();
			this.addparametertablepage = new MyCheckbox();
			this.setviewport_textbox = new MyTextbox();
			this.viewport_label = new System.Windows.Forms.Label();
			this.addsidebarline = new MyCheckbox();
			this.allowtexblending = new MyCheckbox();
			this.companylogoembed = new ImageSelectionBox();
			this.forceclockwisepitch = new MyCheckbox();
			this.boxwingpitchsameaero = new MyCheckbox();
			this.metadata_groupbox.SuspendLayout();
			this.csvexport_groupbox.SuspendLayout();
			this.htmlexport_groupbox.SuspendLayout();
			this.SuspendLayout();
			// 
			// companytitle_label
			// 
			resources.ApplyResources(this.companytitle_label, "companytitle_label");
			this.companytitle_label.Name = "companytitle_label";
			// 
			// metadata_groupbox
			// 
			resources.ApplyResources(this.metadata_groupbox, "metadata_groupbox");
			this.metadata_groupbox.Controls.Add(this.metadataPrefsEditor1);
			this.metadata_groupbox.Name = "metadata_groupbox";
			this.metadata_groupbox.TabStop = false;
			// 
			// metadataPrefsEditor1
			// 
			resources.ApplyResources(this.metadataPrefsEditor1, "metadataPrefsEditor1");
			this.metadataPrefsEditor1.Name = "metadataPrefsEditor1";
			// 
			// companytitleembed
			// 
			resources.ApplyResources(this.companytitleembed, "companytitleembed");
			this.companytitleembed.Name = "companytitleembed";
			// 
			// csvexport_groupbox
			// 
			resources.ApplyResources(this.csvexport_groupbox, "csvexport_groupbox");
			this.csvexport_groupbox.Controls.Add(this.additionalexportfields);
			this.csvexport_groupbox.Name = "csvexport_groupbox";
			this.csvexport_groupbox.TabStop = false;
			// 
			// additionalexportfields
			// 
			resources.ApplyResources(this.additionalexportfields, "additionalexportfields");
			this.additionalexportfields.Name = "additionalexportfields";
			// 
			// usesmoothness
			// 
			resources.ApplyResources(this.usesmoothness, "usesmoothness");
			this.usesmoothness.Name = "usesmoothness";
			this.usesmoothness.UseVisualStyleBackColor = true;
			// 
			// showfilenameinheader
			// 
			resources.ApplyResources(this.showfilenameinheader, "showfilenameinheader");
			this.showfilenameinheader.Name = "showfilenameinheader";
			this.showfilenameinheader.UseVisualStyleBackColor = true;
			// 
			// showridinheader
			// 
			resources.ApplyResources(this.showridinheader, "showridinheader");
			this.showridinheader.Name = "showridinheader";
			this.showridinheader.UseVisualStyleBackColor = true;
			// 
			// htmlexport_groupbox
			// 
			resources.ApplyResources(this.htmlexport_groupbox, "htmlexport_groupbox");
			this.htmlexport_groupbox.Controls.Add(this.additionalexportfields_html);
			this.htmlexport_groupbox.Name = "htmlexport_groupbox";
			this.htmlexport_groupbox.TabStop = false;
			// 
			// additionalexportfields_html
			// 
			resources.ApplyResources(this.additionalexportfields_html, "additionalexportfields_html");
			this.additionalexportfields_html.Name = "additionalexportfields_html";
			// 
			// addparametertablepage
			// 
			resources.ApplyResources(this.addparametertablepage, "addparametertablepage");
			this.addparametertablepage.Name = "addparametertablepage";
			this.addparametertablepage.UseVisualStyleBackColor = true;
			// 
			// setviewport_textbox
			// 
			resources.ApplyResources(this.setviewport_textbox, "setviewport_textbox");
			this.setviewport_textbox.Name = "setviewport_textbox";
			// 
			// viewport_label
			// 
			resources.ApplyResources(this.viewport_label, "viewport_label");
			this.viewport_label.Name = "viewport_label";
			// 
			// addsidebarline
			// 
			resources.ApplyResources(this.addsidebarline, "addsidebarline");
			this.addsidebarline.Name = "addsidebarline";
			this.addsidebarline.UseVisualStyleBackColor = true;
			// 
			// allowtexblending
			// 
			resources.ApplyResources(this.allowtexblending, "allowtexblending");
			this.allowtexblending.Name = "allowtexblending";
			this.allowtexblending.UseVisualStyleBackColor = true;
			// 
			// companylogoembed
			// 
			this.companylogoembed.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.companylogoembed, "companylogoembed");
			this.companylogoembed.Name = "companylogoembed";
			this.companylogoembed.NewImageSelected += (image) =>
			{
				string logoPath = ZalraLix.GlobalSettings.GetInstance().CompanyLogoPNG;
				try
				{
					System.IO.File.Delete(logoPath);
					image.Save(logoPath);
				}
				catch
				{
					Dialogs.ShowError("Could not save the image to " + logoPath + ".", null);
				}
			};
			// 
			// forceclockwisepitch
			// 
			resources.ApplyResources(this.forceclockwisepitch, "forceclockwisepitch");
			this.forceclockwisepitch.Name = "forceclockwisepitch";
			this.forceclockwisepitch.UseVisualStyleBackColor = true;
			// 
			// boxwingpitchsameaero
			// 
			resources.ApplyResources(this.boxwingpitchsameaero, "boxwingpitchsameaero");
			this.boxwingpitchsameaero.Name = "boxwingpitchsameaero";
			this.boxwingpitchsameaero.UseVisualStyleBackColor = true;
			// 
			// ProPreferences
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.boxwingpitchsameaero);
			this.Controls.Add(this.forceclockwisepitch);
			this.Controls.Add(this.allowtexblending);
			this.Controls.Add(this.addsidebarline);
			this.Controls.Add(this.viewport_label);
			this.Controls.Add(this.setviewport_textbox);
			this.Controls.Add(this.addparametertablepage);
			this.Controls.Add(this.htmlexport_groupbox);
			this.Controls.Add(this.csvexport_groupbox);
			this.Controls.Add(this.usesmoothness);
			this.Controls.Add(this.companytitleembed);
			this.Controls.Add(this.showfilenameinheader);
			this.Controls.Add(this.metadata_groupbox);
			this.Controls.Add(this.companytitle_label);
			this.Controls.Add(this.showridinheader);
			this.Controls.Add(this.companylogoembed);
			this.Name = "ProPreferences";
			this.metadata_groupbox.ResumeLayout(false);
			this.csvexport_groupbox.ResumeLayout(false);
			this.htmlexport_groupbox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		private ImageSelectionBox companylogoembed;
		private MyCheckbox showridinheader;
		private System.Windows.Forms.Label companytitle_label;
		private System.Windows.Forms.GroupBox metadata_groupbox;
		private MetadataPrefsEditor metadataPrefsEditor1;
		private MyCheckbox showfilenameinheader;
		private System.Windows.Forms.TextBox companytitleembed;
		private MyCheckbox usesmoothness;
		private System.Windows.Forms.GroupBox csvexport_groupbox;
		private ZalraLix.Export.AddRemoveReorderExportDataFields additionalexportfields;
		private System.Windows.Forms.GroupBox htmlexport_groupbox;
		private ZalraLix.Export.AddRemoveReorderExportDataFields additionalexportfields_html;
		private MyCheckbox addparametertablepage;
		private MyTextbox setviewport_textbox;
		private System.Windows.Forms.Label viewport_label;
		private MyCheckbox addsidebarline;
		private MyCheckbox allowtexblending;
		private MyCheckbox forceclockwisepitch;
		private MyCheckbox boxwingpitchsameaero;
	}
}
