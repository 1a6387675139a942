/*
 * A popup offering actions on an exported file and its link: opening the link, uploading, closing,
 * and opening a fixed web page. A null or blank link disables the browse and play buttons, while
 * the upload button stays enabled.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using ZalraLix.UI;
using ZalraLix.Videoexport;

sealed class LinkInfoPopup : ZalraLixPopup
{
	#region Init
	string m_Link;
	string m_Filename;
	public LinkInfoPopup(string link, string file)
	{
		this.m_Link = link;
		this.m_Filename = file;
		this.InitializeComponent();
		if (link == null || link.Trim() == string.Empty)
		{
			this.bt_BrowseToLink.Enabled = false;
			this.bt_PlayVideo.Enabled = false;
		}
	}
	#endregion

	private void bt_BrowserToLink_click(object sender, EventArgs e)
	{
		// Process.Start opens the link with the shell. A Win32Exception from it is shown as an
		// error dialog rather than thrown.
		try
		{
			Process.Start(this.m_Link);
		}
		catch (Win32Exception winE)
		{
			Dialogs.ShowError("Can't open the link. : " + winE.Message, null);
		}
	}

	private void UploadVideo_Click(object sender, EventArgs e)
	{
		// Hands the link to the video uploader class.
		YoutubeUploader.UploadVideo(this.m_Link);
	}
	private void bt_Close_Click(object sender, EventArgs e)
	{
		this.Close();
	}

	private void bt_upload_Click(object sender, EventArgs e)
	{
		// Passes both the link and the file name to the uploader.
		FBUploader.DoIt(this.m_Link, this.m_Filename);
	}

	private void lnk_supportthisdev_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		SystemActions.OpenWithArgument("https://developer-page.example/");
	}

	#region Dispose
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	#endregion

	#region Designer generated Code

	#region Variables
	private IContainer components;
	private Button bt_Close;
	private Button bt_BrowseToLink;
	private Button bt_upload;
	private Button bt_PlayVideo;
	private GroupBox groupBox1;
	private LinkLabel lnk_supportthisdev;
	#endregion

	#region InitializeComponent
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkInfoPopup));
		this.bt_Close = new System.Windows.Forms.Button();
		this.bt_PlayVideo = new System.Windows.Forms.Button();
		this.bt_BrowseToLink = new System.Windows.Forms.Button();
		this.bt_upload = new System.Windows.Forms.Button();
		this.groupBox1 = new System.Windows.Forms.GroupBox();
		this.lnk_supportthisdev = new System.Windows.Forms.LinkLabel();
		this.groupBox1.SuspendLayout();
		this.SuspendLayout();
		// 
		// bt_Close
		// 
		resources.ApplyResources(this.bt_Close, "bt_Close");
		this.bt_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.bt_Close.Name = "bt_Close";
		this.bt_Close.UseVisualStyleBackColor = true;
		this.bt_Close.Click += new System.EventHandler(bt_Close_Click);
		// 
		// bt_BrowseToLink
		// 
		resources.ApplyResources(this.bt_BrowseToLink, "bt_BrowseToLink");
		this.bt_BrowseToLink.Name = "bt_BrowseToLink";
		this.bt_BrowseToLink.UseVisualStyleBackColor = true;
		this.bt_BrowseToLink.Click += new System.EventHandler(bt_BrowserToLink_click);
		// 
		// bt_upload
		// 
		resources.ApplyResources(this.bt_upload, "bt_upload");
		this.bt_upload.Image = ImageResources.ImageResource17();
		this.bt_upload.Name = "bt_upload";
		this.bt_upload.UseVisualStyleBackColor = true;
		this.bt_upload.Click += new System.EventHandler(bt_upload_Click);
		// 
		// bt_PlayVideo
		// 
		resources.ApplyResources(this.bt_PlayVideo, "bt_PlayVideo");
		this.bt_PlayVideo.Image = ImageResources.ImageResource37();
		this.bt_PlayVideo.Name = "bt_PlayVideo";
		this.bt_PlayVideo.UseVisualStyleBackColor = true;
		this.bt_PlayVideo.Click += new System.EventHandler(UploadVideo_Click);
		// 
		// groupBox1
		// 
		resources.ApplyResources(this.groupBox1, "groupBox1");
		this.groupBox1.Controls.Add(this.lnk_supportthisdev);
		this.groupBox1.Controls.Add(this.bt_PlayVideo);
		this.groupBox1.Controls.Add(this.bt_upload);
		this.groupBox1.Name = "groupBox1";
		this.groupBox1.TabStop = false;
		// 
		// lnk_supportthisdev
		// 
		resources.ApplyResources(this.lnk_supportthisdev, "lnk_supportthisdev");
		this.lnk_supportthisdev.Name = "lnk_supportthisdev";
		this.lnk_supportthisdev.TabStop = true;
		this.lnk_supportthisdev.UseCompatibleTextRendering = true;
		this.lnk_supportthisdev.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnk_supportthisdev_Clicked);
		// 
		// LinkInfoPopup
		// 
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.bt_Close;
		this.Controls.Add(this.groupBox1);
		this.Controls.Add(this.bt_BrowseToLink);
		this.Controls.Add(this.bt_Close);
		this.Name = "ForwardmanPopup";
		this.groupBox1.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion

	#endregion
}
