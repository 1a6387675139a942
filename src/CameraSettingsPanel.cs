/*
 * A settings panel that owns one FreeCameraController, built by Bind from a free camera and a
 * target. Its checkbox turns the controller on and off, and leaving the panel unchecks the box,
 * which switches the controller off through the same handler. The controller is disposed on
 * rebind, on MyDispose and on Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;

sealed class CameraSettingsPanel : BaseUserControl, IDisposable
{
	#region my
	private FreeCameraController hwsdWindow;
	private IContainer components;
	private Label label1;
	private MyCheckbox checkBoxEnableWindow;
	private Label label2;
	private AdvancedTrackbar advancedTrackbar_Offset;
	private Label label3;

	public CameraSettingsPanel()
	{
		this.InitializeComponent();
	}

	public void Bind(ZalraLix.Camera_System.FreeCamera freeCamera, CameraTarget _HWSd)
	{
		this.Attach(freeCamera, _HWSd);
	}
	private void Attach(ZalraLix.Camera_System.FreeCamera freeCamera, CameraTarget _HWSd)
	{
		// Disposes any earlier controller first, so rebinding never leaves two controllers alive.
		// label3 is handed to the new controller.
		if (this.hwsdWindow != null)
			this.hwsdWindow.Dispose();
		this.hwsdWindow = new FreeCameraController(freeCamera, _HWSd, this.label3);
	}

	private void FocusMe()
	{
		this.label3.Focus();
	}

	protected override void MyDispose()
	{
		if (this.hwsdWindow != null)
			this.hwsdWindow.Dispose();
		base.MyDispose();
	}

	protected override void OnLeave(EventArgs e)
	{
		// Unchecking fires CheckedChanged, which deactivates the controller.
		if (this.checkBoxEnableWindow.Checked)
			this.checkBoxEnableWindow.Checked = false;

		base.OnLeave(e);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);

		Utility.DisposeAndNull(ref this.hwsdWindow);
		if (this.hwsdWindow != null)
			this.hwsdWindow.Dispose();
		this.hwsdWindow = null;
	}
	#endregion

	#region initialization
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraSettingsPanel));
		this.label1 = new System.Windows.Forms.Label();
		this.checkBoxEnableWindow = new ZalraLix.UI.MyCheckbox();
		this.label2 = new System.Windows.Forms.Label();
		this.advancedTrackbar_Offset = new ZalraLix.UI.AdvancedTrackbar();
		this.label3 = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// label1
		// 
		resources.ApplyResources(this.label1, "label1");
		this.label1.Name = "label1";
		// 
		// checkBoxEnableWindow
		// 
		resources.ApplyResources(this.checkBoxEnableWindow, "checkBoxEnableWindow");
		this.checkBoxEnableWindow.Name = "checkBoxEnableWindow";
		this.checkBoxEnableWindow.UseVisualStyleBackColor = true;
		this.checkBoxEnableWindow.CheckedChanged += new System.EventHandler((s, e) =>
		{
			this.hwsdWindow.SetActive(this.checkBoxEnableWindow.Checked);
		});
		// 
		// label2
		// 
		resources.ApplyResources(this.label2, "label2");
		this.label2.Name = "label2";
		// 
		// advancedTrackbar_Offset
		// 
		resources.ApplyResources(this.advancedTrackbar_Offset, "advancedTrackbar_Offset");
		this.advancedTrackbar_Offset.AppendString = null;
		this.advancedTrackbar_Offset.BackColor = System.Drawing.Color.Transparent;
		this.advancedTrackbar_Offset.FloatValue = 0F;
		this.advancedTrackbar_Offset.FormatString = "";
		this.advancedTrackbar_Offset.Maximum = 100F;
		this.advancedTrackbar_Offset.Minimum = 0F;
		this.advancedTrackbar_Offset.Name = "advancedTrackbar_Offset";
		this.advancedTrackbar_Offset.Scale = ZalraLix.UI.ScaleEnum.Zero;
		this.advancedTrackbar_Offset.TextboxMultiplicator = 1F;
		// 
		// label3
		// 
		resources.ApplyResources(this.label3, "label3");
		this.label3.Name = "label3";
		// 
		// CameraSettingsPanel
		// 
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.label3);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.advancedTrackbar_Offset);
		this.Controls.Add(this.checkBoxEnableWindow);
		this.Controls.Add(this.label1);
		this.Name = "HWSdAdvancedTrackbar";
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion
}
