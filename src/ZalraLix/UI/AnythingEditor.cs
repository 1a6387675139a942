/*
 * Builds a WinForms editor for any object by reflecting over its public properties and stacking a
 * label and an editor control for each one down the page. ChangeBindingTo stores the object, an
 * optional context filter and a property bag, then Rebuild discards all children and lays out
 * class plugins first, then properties sorted by priority. Properties marked with RecurseAttribute
 * are walked into, optionally inside a group box. Attributes come both from the property and from
 * same-named properties on interfaces the class lists. Each property's validating attributes and
 * owner are recorded during layout, so CheckValid can later read current values and test them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Bridge;
using System.Windows.Forms;
using ZalraLixShared.GenericUI;
using ZalraLixShared.UI;
using SlimDX;
using SlimEngine;

namespace ZalraLix.UI
{
	public sealed class AnythingEditor : UserControl, IValidatingControl
	{
		/// <summary>
		/// Returns how much taller the group box caption is than one line of its font when wrapped
		/// to the box width less 14 pixels; a caption wrapping to two lines of a 13-pixel font
		/// yields about 13. The result can be zero or negative, so the caller clamps it, and at
		/// least one open form is needed to create the Graphics.
		/// </summary>
		private static int GetGroupboxTextHeightExtra(GroupBox box)
		{
			TextFormatFlags flags = TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak |
			                        TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
			Rectangle constraintBounds = new Rectangle(0, 0, box.Width - 14, box.Height);

			Size proposedSize;
			using (System.Drawing.Graphics g = System.Windows.Forms.Application.OpenForms[0].CreateGraphics())
			{
				proposedSize = TextRenderer.MeasureText(g, box.Text, box.Font, constraintBounds.Size, flags);
			}
			return proposedSize.Height - box.Font.Height;
		}

		public LabelStyleEnum LabelStyle
		{
			get; set;
		}

		public enum LabelStyleEnum
		{
			LabelAboveControl,
			LabelBesidesControl
		}
		/// <summary>
		/// Looks up attributes on a property together with those on the same-named property of each
		/// interface named by the class's InheritAttributesFromInterfaceAttribute entries, so
		/// attributes declared on an interface apply to the implementing class.
		/// </summary>
		private class AttributeForPropertyGetter
		{
			private readonly IList<InheritAttributesFromInterfaceAttribute> inheritIntAttribs;

			internal AttributeForPropertyGetter(IList<InheritAttributesFromInterfaceAttribute> inheritIntAttribs)
			{
				this.inheritIntAttribs = inheritIntAttribs;
			}

			internal object[] GetCustomAttributes(System.Reflection.PropertyInfo prop, Type attributeType, bool inherit)
			{
				List<object> attribs = prop.GetCustomAttributes(attributeType, inherit).ToList();

				// Matching is by name only; an attribute present on both the property and an
				// interface is returned twice, and CreateEditor throws when that attribute is a
				// ForAnyObjectAttribute.
				foreach (InheritAttributesFromInterfaceAttribute inheritAttrib in inheritIntAttribs)
				{
					var tempProp = inheritAttrib.interfaceType.GetProperty(prop.Name);

					if (tempProp != null)
					{
						attribs.AddRange(tempProp.GetCustomAttributes(attributeType, inherit));
					}
				}

				return attribs.ToArray();
			}
		}

		/// <summary>
		/// Active context names; an empty list means no context filtering, and ChangeBindingTo puts
		/// at most one name in it.
		/// </summary>
		private List<string> contexts = new List<string>();

		/// <summary>
		/// Validating attributes per property, filled during traversal and read by CheckValid; keys
		/// are bare property names, so a nested object's property replaces an earlier entry of the
		/// same name.
		/// </summary>
		private Dictionary<string, IList<IValidatingAddon>> validatingAddons =
			new Dictionary<string, IList<IValidatingAddon>>();

		/// <summary>
		/// Owner of the property named by each validatingAddons key, stored under the same key.
		/// </summary>
		private Dictionary<string, object> validatingObjects = new Dictionary<string, object>();

		private object activeObject;
		private MyPropertyBag propertyBag;
		/// <summary>
		/// Reset to null on each rebuild and set to the editor of the last traversed property
		/// marked AutofocusHere.
		/// </summary>
		public Control controlToAutofocus;

		public AnythingEditor()
		{
			InitializeComponent();
		}

		public AnythingEditor(object obj, string context = "", bool autoSize = false, MyPropertyBag customInitInfo = null)
		{
			// AutoSize is set before binding because AddControl reads it while Rebuild lays out
			// the children.
			AutoSize = autoSize;
			ChangeBindingTo(obj, context, customInitInfo);
		}

		/// <summary>
		/// Rebinds to obj and rebuilds everything; an empty context leaves the context list empty,
		/// and a null bag becomes an empty one so later override lookups have a bag to query.
		/// </summary>
		public void ChangeBindingTo(object obj, string context = "", MyPropertyBag customInitInfo = null)
		{
			AutoScroll = true;

			if (obj == null)
			{
				throw new System.ArgumentException("obj is null");
			}

			activeObject = obj;

			contexts.Clear();

			if (!context.IsNullOrEmpty())
			{
				contexts.Add(context);
			}

			propertyBag = customInitInfo;

			if (propertyBag == null)
			{
				propertyBag = new MyPropertyBag();
			}

			Rebuild();
		}

		public void TriggerRebuild()
		{
			Rebuild();
		}

		private void Rebuild()
		{
			// Layout stays suspended until the end, old children are disposed and both validation
			// maps are cleared, so entries from a previous object are never checked.
			SuspendLayout();
			Controls.ClearAndDispose();
			validatingAddons.Clear();
			validatingObjects.Clear();

			controlToAutofocus = null;
			int yPosition = 0;

			{
				// When GetPredecessor yields a GroupBox, content starts below the extra height of
				// its wrapped caption.
				var groupbox = this.GetPredecessor<GroupBox>();
				if (groupbox != null)
				{
					yPosition += Math.Max(0, GetGroupboxTextHeightExtra(groupbox));
				}
			}

			AnythingEditor thisEditor = this;
			var classCustomAttributes = activeObject.GetType().GetCustomAttributes(true);

			var pluginsForClass = classCustomAttributes.OfType<IGenericEditorClassPlugin>();

			// Class attributes implementing IGenericEditorClassPlugin run first; each gets args
			// with no property or control, and its out_ControlsToAdd are stacked above the
			// property editors.
			foreach (IGenericEditorClassPlugin plugin in pluginsForClass)
			{
				var param = new GenericEditorPluginArgs(activeObject, null, null);
				plugin.Init(param);

				foreach (Control control in param.out_ControlsToAdd)
				{
					AddControl(ref yPosition, control, thisEditor);
				}
			}

			var inheritAttributes = classCustomAttributes.OfType<InheritAttributesFromInterfaceAttribute>().ToArray();

			var atgetter = new AttributeForPropertyGetter(inheritAttributes);

			// The placeholder label appears only when no property produced an editor and the class
			// has no plugin attributes.
			if (!TraverseProperties(activeObject.GetType().GetProperties(), new object[] {}, activeObject, ref yPosition, "",
				this, atgetter) && !pluginsForClass.Any())
			{
				AddLabel(ref yPosition, L.Loc("NothingToEdit"), thisEditor);
			}

			ResumeLayout();
		}

		/// <summary>
		/// With no contexts every property passes; otherwise it needs a ContextAttribute naming one
		/// of them. Bound with context "Advanced", a property tagged "Advanced" is shown and one
		/// without any ContextAttribute is hidden.
		/// </summary>
		private bool ValidInContext(IEnumerable<object> attributes)
		{
			var contextAttributes = attributes.GetAllOfType<ContextAttribute>();

			if (contexts.Count > 0 && !contextAttributes.Any(attrib => contexts.Contains(attrib.context)))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds one property's label and editor and advances yPosition; a property filtered out
		/// by context or without an editor adds nothing and leaves anyPropertyFound unchanged.
		/// </summary>
		private void TraverseProperty(System.Reflection.PropertyInfo prop, object obj, IEnumerable<object> attributes, 
			ref int yPosition, ref bool anyPropertyFound, string namePrefix, Control parent, AttributeForPropertyGetter attrGetter)
		{
			var displayname = attributes.GetFirstOfType<System.ComponentModel.DisplayNameAttribute>();

			if (!ValidInContext(attributes))
			{
				return;
			}

			string propertyName;

			// Name order: DisplayNameAttribute, else a TranslateEverything lookup of prefix_Name
			// such as "fx_Speed" for prefix "fx" and property Speed, else the raw property name.
			if (displayname == null)
			{
				var translate = obj.GetType().GetCustomAttributes(false).OfType<TranslateEverythingAttribute>().FirstOrDefault();
				if (translate == null)
				{
					propertyName = prop.Name;
				}
				else
				{
					propertyName = L.Get(translate.prefix + "_" + prop.Name, null);
				}
			}
			else
			{
				propertyName = displayname.DisplayName;
			}

			string newTranslation = "";
			// A bag entry keyed TypeName.PropertyName:LocDisplayName, such as
			// "Foo.Speed:LocDisplayName", overrides all of the above with its localized value.
			if (propertyBag.TryGetOverride(obj.GetType().Name + "." + prop.Name + ":LocDisplayName", ref newTranslation))
			{
				propertyName = L.Loc(newTranslation);
			}

			propertyName = namePrefix + propertyName;

			bool addLabel;
			string overrideLabelContent;

			Control control = CreateEditor(prop, obj, propertyName, propertyBag, attrGetter, out addLabel, out overrideLabelContent);

			// The last property carrying this attribute decides the value, even when its editor is
			// null.
			if (attributes.OfType<AutofocusHereAttribute>().Any())
			{
				controlToAutofocus = control;
			}

			// An empty name suppresses the label, whatever the editor asked for.
			if (propertyName == "")
			{
				addLabel = false;
			}

			string displayLabelName = propertyName + ":";

			// An override text replaces the whole label, colon included.
			if (!overrideLabelContent.IsNullOrEmpty())
			{
				displayLabelName = overrideLabelContent;
			}

			if (control != null)
			{
				{
					// RefreshOnEvent subscriptions apply only to editors implementing
					// IRefreshableControl; other editors ignore the attribute.
					var refreshableControl = control as IRefreshableControl;

					if (refreshableControl != null)
					{
						var refresh = attributes.OfType<RefreshOnEventAttribute>();

						if (refresh.Any())
						{
							foreach (RefreshOnEventAttribute onEventAttribute in refresh)
							{
								onEventAttribute.SubscribeToChanged(obj, refreshableControl, prop.Name);
							}
						}
					}
				}

				// Property plugins receive the created control before it is placed, so they can
				// adjust it first.
				var customEditorPlugins = attributes.OfType<IGenericEditorPlugin>();
				var param = new GenericEditorPluginArgs(obj, prop, control);

				foreach (IGenericEditorPlugin plugin in customEditorPlugins)
				{
					plugin.Init(param);
				}
				
				if (addLabel)
				{
					AddLabel(ref yPosition, displayLabelName, parent);
				}

				AddControl(ref yPosition, control, parent);

				anyPropertyFound = true;
			}
		}

		/// <summary>
		/// Lays out props of obj under parent in ascending priority and returns whether any editor
		/// was added. Properties without an IPriorityAttribute sort as 0, so priority -1 comes
		/// before them and priority 5 after.
		/// </summary>
		private bool TraverseProperties(IEnumerable<System.Reflection.PropertyInfo> props,
			IList<object> inheritedAttributes, object obj, ref int yPosition, string namePrefix, Control parent, AttributeForPropertyGetter attrGetter)
		{
			bool anyPropertyFound = false;
			int orderBYCalled = 0;
			props = props.OrderBy(prop =>
			{
				var greater = (IPriorityAttribute) attrGetter.GetCustomAttributes(prop, typeof (IPriorityAttribute), false).FirstOrDefault();
				orderBYCalled++;
				if (greater == null)
				{
					return 0;
				}
				return greater.Priority;
			}).ToList();

			foreach (System.Reflection.PropertyInfo prop in props)
			{
				IEnumerable<object> attributes = attrGetter.GetCustomAttributes(prop, typeof(System.Attribute), false);
				// Attributes passed in by the caller come first; recursive calls pass none.
				attributes = inheritedAttributes.Concat(attributes);

				TraverseProperty(prop, obj, attributes, ref yPosition, ref anyPropertyFound, namePrefix, parent, attrGetter);

				RecurseAttribute recurseAttribute = attributes.GetFirstOfType<RecurseAttribute>();

				var validatingAttributes = attributes.OfType<IValidatingAddon>().ToList();
				// Validators are recorded for every property, including ones hidden by context or
				// left without an editor.
				validatingAddons[prop.Name] = validatingAttributes;
				validatingObjects[prop.Name] = obj;


				// Recursion needs a RecurseAttribute and a matching context, and reuses the
				// attribute getter built from the top-level class's interface list.
				if (recurseAttribute != null && ValidInContext(attributes))
				{
					Type type;
					var curpropvalue = prop.GetValue(obj, null);
					// The runtime type is preferred so a subclass value shows its own properties;
					// a null value has no properties to show.
					if (curpropvalue == null)
					{
						type = prop.PropertyType;
					}
					else
					{
						type = prop.GetValue(obj, null).GetType();
					}

					Control newParent;

					GroupBox groupBox = null;
					Panel panel = null;
					int store = -1;

					// Without group box text, nested editors join the current parent at the
					// running yPosition; with it, they go into a panel filling a new group box,
					// laid out from 0 while the outer position waits in store.
					if (recurseAttribute.GroupboxText == null)
					{
						newParent = parent;
					}
					else
					{
						groupBox = new GroupBox();
						groupBox.Text = recurseAttribute.GroupboxText;

						if (recurseAttribute.LookUpTranslationForGroupboxText)
						{
							groupBox.Text = L.Loc(groupBox.Text);
						}

						panel = new Panel();
						panel.Dock = DockStyle.Fill;
						groupBox.Controls.Add(panel);
						newParent = panel;

						store = yPosition;
						yPosition = 0;
					}

					// Immutable recursion shows a single ImmutableAnythingEditor for the property
					// and counts as found even when the value is null; otherwise a null value adds
					// no editors.
					if (recurseAttribute.Immutable)
					{
						anyPropertyFound = true;
						AddControl(ref yPosition, new ZalraLix.UI.GenericUI.ImmutableAnythingEditor(obj, prop.Name, contexts), newParent);
					}
					else if (curpropvalue != null)
					{
						anyPropertyFound |= TraverseProperties(type.GetProperties(), new object[] {}, prop.GetValue(obj, null), ref yPosition,
							namePrefix, newParent, attrGetter);
					}

					// The box height is the nested content height plus the panel offset, so
					// content ending at 80 with panel.Top 19 gives 99; the outer position is
					// restored before the box is added, so it then advances by that height.
					if (groupBox != null)
					{
						groupBox.Height = yPosition + panel.Top;
						groupBox.Width = parent.ClientRectangle.Width;
						yPosition = store;
						AddControl(ref yPosition, groupBox, parent);
					}
				}
			}

			return anyPropertyFound;
		}

		/// <returns>null if no editor was created. You have to add control manually</returns>
		private static Control CreateEditor(System.Reflection.PropertyInfo prop, object obj, string nameWithoutColon,
			MyPropertyBag customInitInfo, AttributeForPropertyGetter atGet, out bool addLabel, out string overrideLabelText)
		{
			// Defaults are a label above the editor and no override text. One
			// ForAnyObjectAttribute wins over every type check and more than one throws; the
			// type-based editors need their marker attribute, except Rotation3, and any other
			// property yields null and is skipped.
			addLabel = true;
			overrideLabelText = null;

			var property = prop.PropertyType;

			var foo = atGet.GetCustomAttributes(prop, typeof (ForAnyObjectAttribute), false);
			if (foo.Length > 1)
			{
				throw new System.InvalidOperationException("Only one ForAnyObjectAttribute allowed.");
			}
			else if (foo.Length == 1)
			{
				ForAnyObjectAttribute genericUIAttribute = (ForAnyObjectAttribute) foo.First();

				var createControlParams = new CreateControlParams(prop, obj, nameWithoutColon, customInitInfo);
				var ret = genericUIAttribute.CreateEditor(createControlParams);
				addLabel = createControlParams.out_addLabel;
				overrideLabelText = createControlParams.out_overrideLabelText;
				return ret;
			}
			else if (property == typeof(float) || property == typeof(int))
			{
				AdvancedTrackbar trackbar = new AdvancedTrackbar();
				// int and float both get the trackbar configured by FloatTrackbarAttribute, which
				// is searched with inherit true unlike the other lookups; without it the property
				// has no editor.
				var attr = atGet.GetCustomAttributes(prop, typeof(FloatTrackbarAttribute), true).FirstOrDefault() as FloatTrackbarAttribute;
				if (attr == null)
				{
					return null;
				}
				else
				{
					attr.Apply(trackbar);
					trackbar.ChangeBindingTo(obj, prop);
					return trackbar;
				}
			}
			else if (property == typeof(Vector3))
			{
				Vector3Editor editor = new Vector3Editor();
				var attr = atGet.GetCustomAttributes(prop, typeof(Vector3EditorAttribute), false).FirstOrDefault() as Vector3EditorAttribute;
				if (attr == null)
				{
					return null;
				}
				else
				{
					attr.Apply(editor);
					editor.ChangeBindingTo(obj, prop);
					return editor;
				}
			}
			else if (typeof (Enum).IsAssignableFrom(property))
			{
				// The attribute only enables the combo box; none of its members are applied.
				var attr = atGet.GetCustomAttributes(prop, typeof(EnumEditorAttribute), false).FirstOrDefault() as EnumEditorAttribute;
				if (attr == null)
				{
					return null;
				}
				else
				{
					var cbox = new EnumComboBox();
					cbox.ChangeBindingTo(obj, prop.Name, property);
					return cbox;
				}
			}
			else if ((property == typeof (bool)) && atGet.GetCustomAttributes(prop, typeof (CheckboxAttribute), false).Count() > 0)
			{
				MyCheckbox editor = new MyCheckbox();
				editor.Text = nameWithoutColon;
				editor.ChangeBindingTo(obj, prop.Name);
				// The check box shows the name as its own text, so no separate label is added.
				addLabel = false;
				return editor;
			}
			else if (property == typeof(Rotation3))
			{
				var editor = new Rotation3Editor();
				editor.ChangeBindingTo(obj, prop);
				return editor;
			}

			return null;
		}

		/// <summary>
		/// Labels get a top margin of 2 pixels, which AddControl adds before placing them.
		/// </summary>
		private void AddLabel(ref int yPosition, string text, Control parent)
		{
			Label label = new Label();
			label.Text = text;
			var margin = label.Margin;
			margin.Top = 2;
			label.Margin = margin;
			AddControl(ref yPosition, label, parent);
		}

		/// <summary>
		/// Places control at the running yPosition and advances past it and its margins: y 10,
		/// margins 3 and 3 and height 20 put Top at 13 and leave y at 36. Without AutoSize the
		/// control takes the parent's client width, and the added right anchor keeps it stretching
		/// as the parent resizes.
		/// </summary>
		private void AddControl(ref int yPosition, Control control, Control parent)
		{
			yPosition += control.Margin.Top;
			control.Top = yPosition;

			if (AutoSize)
			{
				control.AutoSize = true;
			}
			else
			{
				control.Width = parent.ClientRectangle.Width;
			}

			control.Anchor |= AnchorStyles.Right;
			parent.Controls.Add(control);
			yPosition += ((control.Height + control.Margin.Bottom));
		}

		/// <summary>
		/// Asks each direct child implementing IValidatingControl first, and All stops at the first
		/// failure. Then every recorded validator checks its property's current value, read by
		/// reflection from the owner, and the first failure returns false at once; otherwise the
		/// children's result is returned.
		/// </summary>
		public bool CheckValid(IList<string> errorMessages)
		{
			bool valid = Controls.OfType<IValidatingControl>().All(vc => vc.CheckValid(errorMessages));

			foreach (var validatingAddon in validatingAddons)
			{
				string propname = validatingAddon.Key;
				foreach (var validatingAttribute in validatingAddon.Value)
				{
					object owner = validatingObjects[propname];
					if (!validatingAttribute.IsValid(propname, owner.GetType().GetProperty(propname).GetValue(owner, null), errorMessages))
					{
						return false;
					}
				}
			}

			return valid;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Disposes the editors built by Rebuild along with this control.
				Controls.ClearAndDispose();
			}

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AnythingEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScroll = true;
			this.Name = "AnythingEditor";
			this.ResumeLayout(false);
		}
		private System.ComponentModel.IContainer components;

		#endregion
	}
}
