using ZalraLix;
using ZalraLix.UI;
using System.Drawing;
using System.Windows.Forms;
using SlimDX;
using System.ComponentModel;

namespace ZalraLix.UI.Trial
{
	/// <summary>
	/// Dialog shown when the trial is over, with actions to enter a license key, close, open a
	/// link, open a folder or open help. A static flag marks whether an instance is open, from
	/// construction until the form closes.
	/// </summary>
	public class TrialOverScreen_jp : Form
	{
		/// <summary>
		/// Turns false only when the enter-key button was used, after the license dialog returns;
		/// every other way of closing leaves it true.
		/// </summary>
		public bool DialogWasClosedWithoutKeyEntering = true;
		/// <summary>
		/// Set in the constructor and cleared in OnFormClosed, so it stays true for a form that is
		/// built but never shown or closed.
		/// </summary>
		internal static bool isShowing;

		private IContainer components;
		private Button buttonEnterKey;
		private Button buttonClose;
		private LinkLabel linkLabel2;
		private LinkLabel linkLabel3;
		private Button buttonHelp;

		public TrialOverScreen_jp()
		{
			isShowing = true;
			InitializeComponent();
		}
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			isShowing = false;
		}
		private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SystemActions.OpenFolderByMode();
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TrialOverScreen_jp));
			buttonEnterKey = new Button();
			buttonClose = new Button();
			linkLabel2 = new LinkLabel();
			linkLabel3 = new LinkLabel();
			buttonHelp = new Button();
			SuspendLayout();
			resources.ApplyResources(buttonEnterKey, ResourceStrings.DecodeString(-412232014));
			buttonEnterKey.Name = ResourceStrings.DecodeString(-412232014);
			buttonEnterKey.UseVisualStyleBackColor = true;
			buttonEnterKey.Click += delegate
			{
				MainForm.ShowLicenseDialog();
				DialogWasClosedWithoutKeyEntering = false;
				Close();
			};
			resources.ApplyResources(buttonClose, ResourceStrings.DecodeString(-412233380));
			buttonClose.Name = ResourceStrings.DecodeString(-412233380);
			buttonClose.UseVisualStyleBackColor = true;
			buttonClose.Click += delegate
			{
				Close();
			};
			resources.ApplyResources(linkLabel2, ResourceStrings.DecodeString(-412231984));
			linkLabel2.Name = ResourceStrings.DecodeString(-412231984);
			linkLabel2.TabStop = true;
			linkLabel2.LinkClicked += delegate
			{
				SystemActions.OpenLink(ResourceStrings.DecodeString(-412232020));
			};
			resources.ApplyResources(linkLabel3, ResourceStrings.DecodeString(-412233366));
			linkLabel3.Name = ResourceStrings.DecodeString(-412233366);
			linkLabel3.TabStop = true;
			linkLabel3.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel3_LinkClicked);
			resources.ApplyResources(buttonHelp, ResourceStrings.DecodeString(-412237573));
			buttonHelp.BackColor = Color.White;
			buttonHelp.Name = ResourceStrings.DecodeString(-412237573);
			buttonHelp.UseVisualStyleBackColor = false;
			buttonHelp.Click += delegate
			{
				SystemActions.OpenHelp();
			};
			resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(buttonHelp);
			Controls.Add(linkLabel3);
			Controls.Add(linkLabel2);
			Controls.Add(buttonClose);
			Controls.Add(buttonEnterKey);
			Name = ResourceStrings.DecodeString(-412233457);
			ShowIcon = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
