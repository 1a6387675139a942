/*
 * Binds one CameraMove to two child controls, each found by property name: a trackbar for a
 * numeric value and a nested CameraEditorControl for its camera.
 */
using ZalraLix.UI;
using ZalraLix.UI.GenericUI;
using System.ComponentModel;
using System.Windows.Forms;

sealed class CameraMoveEditor : UserControl
{
	private IContainer components = null;

	private AdvancedTrackbar valueTrackbar;

	private Label valueLabel;

	private GroupBox cameraGroupBox;

	private CameraEditorControl cameraEditor;

	private Label hintLabel;

	public CameraMoveEditor()
	{
		InitializeComponent();
		// Lets values go beyond the trackbar's Maximum of 20.
		valueTrackbar.AllowExceedMaximum = true;
	}

	public void BindMove(ZalraLix.CameraMove move, CameraTarget cameraTarget)
	{
		valueTrackbar.ChangeBindingTo(move, ResourceStrings.DecodeString(-412347710));
		// Throws ArgumentException when cameraTarget is null.
		cameraEditor.BindCamera(move, ResourceStrings.DecodeString(-412348246), cameraTarget);
	}

	protected override void Dispose(bool a)
	{
		if (a && components != null)
		{
			components.Dispose();
		}
		base.Dispose(a);
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(CameraMoveEditor));
		valueTrackbar = new AdvancedTrackbar();
		valueLabel = new Label();
		cameraGroupBox = new GroupBox();
		cameraEditor = new CameraEditorControl();
		hintLabel = new Label();
		cameraGroupBox.SuspendLayout();
		SuspendLayout();
		componentResourceManager.ApplyResources(valueTrackbar, ResourceStrings.DecodeString(-412346487));
		valueTrackbar.AppendString = ResourceStrings.DecodeString(-412290124);
		valueTrackbar.BackColor = System.Drawing.Color.Transparent;
		valueTrackbar.DecimalPlaces = 1;
		valueTrackbar.FloatValue = float.NaN;
		valueTrackbar.FormatString = string.Empty;
		valueTrackbar.Maximum = 20f;
		valueTrackbar.Minimum = 0f;
		valueTrackbar.Name = ResourceStrings.DecodeString(-412346487);
		valueTrackbar.Scale = ScaleEnum.Unknown;
		valueTrackbar.TextboxMultiplicator = 1f;
		componentResourceManager.ApplyResources(valueLabel, ResourceStrings.DecodeString(-412346928));
		valueLabel.Name = ResourceStrings.DecodeString(-412346928);
		componentResourceManager.ApplyResources(cameraGroupBox, ResourceStrings.DecodeString(-412349934));
		cameraGroupBox.Controls.Add(cameraEditor);
		cameraGroupBox.Name = ResourceStrings.DecodeString(-412349934);
		cameraGroupBox.TabStop = false;
		componentResourceManager.ApplyResources(cameraEditor, ResourceStrings.DecodeString(-412347695));
		cameraEditor.Name = ResourceStrings.DecodeString(-412347695);
		componentResourceManager.ApplyResources(hintLabel, ResourceStrings.DecodeString(-412347375));
		hintLabel.Name = ResourceStrings.DecodeString(-412347375);
		componentResourceManager.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
		base.AutoScaleMode = AutoScaleMode.Font;
		base.Controls.Add(hintLabel);
		base.Controls.Add(cameraGroupBox);
		base.Controls.Add(valueLabel);
		base.Controls.Add(valueTrackbar);
		base.Name = ResourceStrings.DecodeString(-412347656);
		cameraGroupBox.ResumeLayout(false);
		ResumeLayout(false);
		PerformLayout();
	}
}
