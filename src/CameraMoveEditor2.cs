/*
 * Switches a choreography between a static camera and camera moves, and hosts the matching editor
 * in panelEditor. SetChoreography hooks the choreography's add and remove events, and camera-move
 * cues among them rerun UpdateMovingAvailability. RebuildEditor replaces the panel contents
 * according to ActiveCam, and the radio handlers write ActiveCam back to the choreography. The
 * notifyChanges flag lets code set a radio button without the handler rebuilding the editor or
 * showing a message. The handlers and the rebuild methods dereference choreography, so
 * SetChoreography must have run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;

/// <summary>
/// Lets the user choose between a static camera and camera moves, and edit the chosen one
/// </summary>
internal sealed class CameraMoveEditor2 : UserControl
{
	private CameraTarget target;
	private CameraMove currentMove;
	private Choreography choreography;
	private IContainer components;
	private GroupBox groupBoxCamera;
	private RadioButton radioMoving;
	private RadioButton radioStatic;
	private Panel panelEditor;
	private ToolTip toolTip;
	private MyCheckbox checkBox;
	/// <summary>
	/// While this is false, the radio handlers still update ActiveCam but return before rebuilding
	/// or prompting.
	/// </summary>
	private bool notifyChanges = true;

	public CameraMoveEditor2(CameraTarget target)
	{
		InitializeComponent();
		ControlHelpers.AttachToolTips(groupBoxCamera, toolTip);
		this.target = target;
	}

	public Choreography GetChoreography()
	{
		return choreography;
	}

	public void SetChoreography(Choreography choreography)
	{
		// A null choreography is ignored, and the current one keeps its event hooks.
		if (choreography == null)
			return;

		if (this.choreography != null)
		{
			// Unhooking first stops an earlier choreography from still updating this control.
			this.choreography.ItemRemoved -= OnItemRemoved;
			this.choreography.ItemAdded -= OnItemAdded;
		}
		this.choreography = choreography;
		this.choreography.ItemAdded += OnItemAdded;
		this.choreography.ItemRemoved += OnItemRemoved;

		notifyChanges = false;
		if (this.choreography.ActiveCam == Choreography.ActiveCamEnum.Static)
			radioStatic.Checked = true;
		else
			radioMoving.Checked = true;
		notifyChanges = true;

		RebuildEditor();
		// This runs after the ActiveCam-based choice with notifications on. If any camera move
		// exists it checks radioMoving, whose handler sets ActiveCam to Moving and rebuilds; with
		// none it checks radioStatic.
		UpdateMovingAvailability();
	}

	private void OnItemRemoved(Cue cue)
	{
		if (cue is CameraMoveBase)
			UpdateMovingAvailability();
	}

	private void OnItemAdded(Cue cue)
	{
		if (cue is CameraMoveBase)
			UpdateMovingAvailability();
	}

	private void UpdateMovingAvailability()
	{
		var moves = new List<CameraMoveBase>();
		choreography.GetAllElements<CameraMoveBase>(moves);

		// Moving can be selected only when the choreography holds at least one CameraMoveBase;
		// with zero moves it is disabled and Static is forced.
		radioMoving.Enabled = moves.Count > 0;
		if (radioMoving.Enabled)
			radioMoving.Checked = true;
		else
			radioStatic.Checked = true;

		if (radioMoving.Enabled)
		{
			toolTip.SetToolTip(radioMoving, L.Loc(ResourceStrings.DecodeString(-412347418)));
			return;
		}
		toolTip.SetToolTip(radioMoving, L.Loc(ResourceStrings.DecodeString(-412347418)));
	}

	private void RebuildEditor()
	{
		GUIExtensionMethods.ClearAndDispose(panelEditor.Controls);

		if (choreography.ActiveCam == Choreography.ActiveCamEnum.Moving)
		{
			// With no current move, the panel stays empty in moving mode.
			if (currentMove != null)
			{
				var moveEditor = new CameraMoveEditor();
				moveEditor.BindMove(currentMove, target);
				AddEditorGroup(L.Loc(ResourceStrings.DecodeString(-412347513)), moveEditor);
			}
			radioMoving.Checked = true;
			return;
		}

		var cameraEditor = new CameraEditorControl();
		if (target != null)
		{
			cameraEditor.BindCamera(choreography, ResourceStrings.DecodeString(-412347501), target);
			AddEditorGroup(L.Loc(ResourceStrings.DecodeString(-412347458)), cameraEditor);
			notifyChanges = false;
			radioStatic.Checked = true;
			notifyChanges = true;
		}
	}

	private void SetCameraMove(CameraMove move, bool force)
	{
		// Rebuilds only for a move that differs by reference, or when force is set; a null move
		// leaves ActiveCam unchanged.
		if (!ReferenceEquals(move, currentMove) || force)
		{
			if (move != null)
				choreography.ActiveCam = Choreography.ActiveCamEnum.Moving;

			GUIExtensionMethods.ClearAndDispose(panelEditor.Controls);
			currentMove = move;
			RebuildEditor();
		}
	}

	public void SelectCameraMove(CameraMove move)
	{
		SetCameraMove(move, false);
	}

	private Control AddEditorGroup(string title, UserControl editor)
	{
		var group = new GroupBox();
		group.Left = 0;
		group.Top = 0;
		group.Size = panelEditor.ClientRectangle.Size;
		group.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		editor.Width = group.ClientRectangle.Width;
		editor.Dock = DockStyle.Fill;
		editor.AutoScroll = true;
		group.Text = title;
		group.Controls.Add(editor);
		panelEditor.Controls.Add(group);
		return group;
	}

	private void radioMoving_CheckedChanged(object sender, EventArgs e)
	{
		if (!radioMoving.Checked)
			return;

		choreography.ActiveCam = Choreography.ActiveCamEnum.Moving;
		if (!notifyChanges)
			return;

		// With no camera moves the user gets a message and the selection falls back to Static,
		// whose handler then sets ActiveCam back to Static and rebuilds.
		if (choreography.GetChildrenByType<CameraMoveBase>().Count == 0)
		{
			Dialogs.ShowMessage(L.Get(ResourceStrings.DecodeString(-412347830), string.Empty));
			notifyChanges = true;
			radioStatic.Checked = true;
			return;
		}

		panelEditor.Controls.Clear();
		SetCameraMove(currentMove, true);
	}

	private void radioStatic_CheckedChanged(object sender, EventArgs e)
	{
		if (!radioStatic.Checked)
			return;

		choreography.ActiveCam = Choreography.ActiveCamEnum.Static;
		if (!notifyChanges)
			return;

		RebuildEditor();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraMoveEditor2));
		this.groupBoxCamera = new System.Windows.Forms.GroupBox();
		this.checkBox = new ZalraLix.UI.MyCheckbox();
		this.radioMoving = new System.Windows.Forms.RadioButton();
		this.radioStatic = new System.Windows.Forms.RadioButton();
		this.panelEditor = new System.Windows.Forms.Panel();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.groupBoxCamera.SuspendLayout();
		this.SuspendLayout();
		// 
		// groupBoxCamera
		// 
		resources.ApplyResources(this.groupBoxCamera, ResourceStrings.DecodeString(-412349934));
		this.groupBoxCamera.Controls.Add(this.checkBox);
		this.groupBoxCamera.Controls.Add(this.radioMoving);
		this.groupBoxCamera.Controls.Add(this.radioStatic);
		this.groupBoxCamera.Name = ResourceStrings.DecodeString(-412349934);
		this.groupBoxCamera.TabStop = false;
		// 
		// checkBox
		// 
		resources.ApplyResources(this.checkBox, ResourceStrings.DecodeString(-412347817));
		this.checkBox.Name = ResourceStrings.DecodeString(-412347817);
		this.checkBox.UseVisualStyleBackColor = true;
		// 
		// radioMoving
		// 
		resources.ApplyResources(this.radioMoving, ResourceStrings.DecodeString(-412347781));
		this.radioMoving.Name = ResourceStrings.DecodeString(-412347781);
		this.radioMoving.TabStop = true;
		this.radioMoving.UseVisualStyleBackColor = true;
		this.radioMoving.CheckedChanged += new System.EventHandler(this.radioMoving_CheckedChanged);
		// 
		// radioStatic
		// 
		resources.ApplyResources(this.radioStatic, ResourceStrings.DecodeString(-412347892));
		this.radioStatic.Name = ResourceStrings.DecodeString(-412347892);
		this.radioStatic.TabStop = true;
		this.toolTip.SetToolTip(this.radioStatic, resources.GetString(ResourceStrings.DecodeString(-412347873)));
		this.radioStatic.UseVisualStyleBackColor = true;
		this.radioStatic.CheckedChanged += new System.EventHandler(this.radioStatic_CheckedChanged);
		// 
		// panelEditor
		// 
		resources.ApplyResources(this.panelEditor, ResourceStrings.DecodeString(-412347866));
		this.panelEditor.Name = ResourceStrings.DecodeString(-412347866);
		// 
		// toolTip
		// 
		this.toolTip.ShowAlways = true;
		// 
		// CameraMoveEditor2
		// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.Controls.Add(this.panelEditor);
		this.Controls.Add(this.groupBoxCamera);
		this.Name = ResourceStrings.DecodeString(-412347850);
		resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
		this.groupBoxCamera.ResumeLayout(false);
		this.groupBoxCamera.PerformLayout();
		this.ResumeLayout(false);
	}
}
