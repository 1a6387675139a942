/*
 * Edits a Camera held in a named property of another object, with a combo box for its concrete
 * type and a panel that hosts an editor for that type. BindCamera stores the target and an
 * ObjectDataBinding, then selects the value's current type while updateDepth is raised, so the
 * change handler ignores it. It then builds the editor. Picking another type writes a new instance
 * into the property and rebuilds the panel.
 */
using ZalraLix;
using ZalraLix.Camera_System;
using ZalraLix.UI;
using ZalraLix.UI.Cam;
using ZalraLix.UI.GenericUI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

sealed class CameraEditorControl : UserControl
{
	private ObjectDataBinding binding;

	private CameraTarget target;

	/// <summary>
	/// Nonzero while code sets the combo box selection; the SelectedValueChanged handler does
	/// nothing then.
	/// </summary>
	private int updateDepth;

	private IContainer components = null;

	private SubclassSelectionBox cameraTypeBox;

	private Label cameraTypeLabel;

	private Panel editorPanel;

	private static SubclassSelectionBox.FilterDelegate cameraTypeFilter;

	public CameraEditorControl()
	{
		InitializeComponent();
		SubclassSelectionBox subclassSelectionBox = cameraTypeBox;
		Type typeFromHandle = typeof(Camera);
		if (cameraTypeFilter == null)
		{
			cameraTypeFilter = FilterCameraType;
		}
		subclassSelectionBox.FillItems(typeFromHandle, cameraTypeFilter);
	}

	public void BindCamera(object source, string propertyName, CameraTarget cameraTarget)
	{
		if (cameraTarget == null)
		{
			throw new ArgumentException(ResourceStrings.DecodeString(-412347772));
		}
		target = cameraTarget;
		binding = new ObjectDataBinding(propertyName, source);
		checked
		{
			updateDepth++;
			// Throws if the property holds null, since GetType is called on the value.
			cameraTypeBox.SelectedItem = binding.GetValue<Camera>().GetType();
			updateDepth--;
		}
		RebuildEditor();
	}

	private void RebuildEditor()
	{
		editorPanel.SuspendLayout();
		editorPanel.Controls.ClearAndDispose();
		Control control = CreateEditor(binding.GetValue<Camera>());
		editorPanel.AutoScrollPosition = Point.Empty;
		control.Location = Point.Empty;
		// Sized to the panel once; the anchor then keeps the width tracking the panel while the
		// height stays fixed.
		control.Size = editorPanel.ClientRectangle.Size;
		control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		editorPanel.Controls.Add(control);
		editorPanel.ResumeLayout();
	}

	/// <summary>
	/// Uses exact type comparison, so subclasses of these three cameras are not offered in the box.
	/// </summary>
	private static bool IsSupportedCamera(Type a)
	{
		if (!(a == typeof(StandardCamera)) && !(a == typeof(HelicopterCamera)))
		{
			return a == typeof(FreeCamera);
		}
		return true;
	}

	/// <summary>
	/// Tests with 'is', so subclasses also match. Helicopter and free cameras get real editors only
	/// when ActivationForm.IsKeyAccepted passes, and otherwise a SorryCam with a localized message.
	/// Any other type throws NotSupportedException.
	/// </summary>
	private Control CreateEditor(Camera a)
	{
		Camera camera = a;
		if (camera is StandardCamera)
		{
			return new StandardCamEditor(a as StandardCamera);
		}
		if (camera is HelicopterCamera)
		{
			if (!ActivationForm.IsKeyAccepted(MainForm.errorLogText))
			{
				return new SorryCam(ZalraLix.L.Loc(ResourceStrings.DecodeString(-412347741)));
			}
			return new AnythingEditor(a, string.Empty, false, null);
		}
		if (camera is FreeCamera)
		{
			if (!ActivationForm.IsKeyAccepted(MainForm.errorLogText))
			{
				return new SorryCam(ZalraLix.L.Loc(ResourceStrings.DecodeString(-412347741)));
			}
			CameraSettingsPanel panel = new CameraSettingsPanel();
			panel.Bind(a as FreeCamera, target);
			return panel;
		}
		throw new NotSupportedException();
	}

	protected override void Dispose(bool a)
	{
		if (a && components != null)
		{
			components.Dispose();
		}
		base.Dispose(a);
	}

	/// <summary>
	/// The change handler acts only once a binding exists and updateDepth is zero. It calls
	/// Activator.CreateInstance, which needs a public parameterless constructor, only when the
	/// selected type differs, but it always rebuilds the editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(CameraEditorControl));
		cameraTypeLabel = new Label();
		editorPanel = new Panel();
		cameraTypeBox = new SubclassSelectionBox();
		SuspendLayout();
		componentResourceManager.ApplyResources(cameraTypeLabel, ResourceStrings.DecodeString(-412346928));
		cameraTypeLabel.Name = ResourceStrings.DecodeString(-412346928);
		componentResourceManager.ApplyResources(editorPanel, ResourceStrings.DecodeString(-412349820));
		editorPanel.Name = ResourceStrings.DecodeString(-412349820);
		componentResourceManager.ApplyResources(cameraTypeBox, ResourceStrings.DecodeString(-412345012));
		cameraTypeBox.DropDownStyle = ComboBoxStyle.DropDownList;
		cameraTypeBox.FormattingEnabled = true;
		cameraTypeBox.Name = ResourceStrings.DecodeString(-412345012);
		cameraTypeBox.ParentClass = null;
		cameraTypeBox.SelectedItem = null;
		cameraTypeBox.UITextMode = SubclassSelectionBox.UITextEnum.Description;
		cameraTypeBox.SelectedValueChanged += new EventHandler((object a, EventArgs b) =>
		{
			if (updateDepth == 0 && binding != null)
			{
				if (binding.GetValue<Camera>().GetType() != cameraTypeBox.SelectedItem)
				{
					binding.SetValue(Activator.CreateInstance(cameraTypeBox.SelectedItem));
				}
				RebuildEditor();
			}
		});
		componentResourceManager.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
		base.AutoScaleMode = AutoScaleMode.Inherit;
		base.Controls.Add(editorPanel);
		base.Controls.Add(cameraTypeLabel);
		base.Controls.Add(cameraTypeBox);
		base.Name = ResourceStrings.DecodeString(-412345008);
		ResumeLayout(false);
		PerformLayout();
	}

	private static bool FilterCameraType(Type a)
	{
		return IsSupportedCamera(a);
	}
}
