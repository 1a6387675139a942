using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SlimDX;
using ZalraLixShared.UI;

namespace ZalraLix.UI
{
	/// <summary>
	/// A localised description: the key is translated through L each time the text is read. Enum
	/// members, classes and properties carry it; EnumComboBox and other readers of
	/// DescriptionAttribute show the translation.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
	public sealed class LdAttribute : DescriptionAttribute
	{
		private readonly string key;

		public LdAttribute(string key)
			: base(key)
		{
			this.key = key;
		}

		public override string Description
		{
			get { return L.Loc(key); }
		}
	}

	/// <summary>
	/// A localised property label for AnythingEditor; an empty key gives no label.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, Inherited = false, AllowMultiple = false)]
	public sealed class LocDisplayNameAttribute : DisplayNameAttribute
	{
		private readonly string key;

		public LocDisplayNameAttribute(string key)
			: base(key)
		{
			this.key = key;
		}

		public override string DisplayName
		{
			get { return L.Loc(key); }
		}
	}

	/// <summary>
	/// Edits a bool property with a check box that carries the label itself.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class CheckboxAttribute : Attribute
	{
	}

	/// <summary>
	/// Edits an enum property with an EnumComboBox.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class EnumEditorAttribute : Attribute
	{
	}

	/// <summary>
	/// Names an editor context the property belongs to. An AnythingEditor opened for a context
	/// shows only the properties marked with it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
	public sealed class ContextAttribute : Attribute
	{
		public readonly string context;

		public ContextAttribute(string context)
		{
			this.context = context;
		}
	}

	/// <summary>
	/// Shows the properties of the property's value in the same editor, optionally in a group box
	/// whose caption is GroupboxText. With Immutable the value is edited as a copy that is written
	/// back as a whole after each change.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class RecurseAttribute : Attribute
	{
		public string GroupboxText { get; set; }
		public bool LookUpTranslationForGroupboxText { get; set; }
		public bool Immutable { get; set; }
	}

	/// <summary>
	/// Base of the attributes that make a property's editor reload its value when the model
	/// raises some event. The subscription ends when the editor is disposed.
	/// </summary>
	public abstract class RefreshOnEventAttribute : Attribute
	{
		public void SubscribeToChanged(object obj, IRefreshableControl control, string propertyName)
		{
			Action unsubscribe = Subscribe(obj, propertyName, () => Refresh(control));
			var asControl = control as Control;
			if (unsubscribe != null && asControl != null)
			{
				asControl.Disposed += delegate { unsubscribe(); };
			}
		}

		/// <summary>
		/// Hooks refresh to the event.
		/// </summary>
		/// <returns>The action that unhooks it, or null if obj has no such event.</returns>
		protected abstract Action Subscribe(object obj, string propertyName, Action refresh);

		/// <summary>
		/// An event raised on another thread is passed to the editor's thread.
		/// </summary>
		private static void Refresh(IRefreshableControl control)
		{
			var asControl = control as Control;
			if (asControl != null)
			{
				if (asControl.IsDisposed)
				{
					return;
				}
				if (asControl.InvokeRequired)
				{
					asControl.BeginInvoke(new MethodInvoker(control.UpdateFromBinding));
					return;
				}
			}
			control.UpdateFromBinding();
		}
	}

	/// <summary>
	/// Base of the attributes that switch a property's editor by the value of another property of
	/// the same object. The editor follows the object's PropertyChanged and every write made
	/// through the editors' bindings.
	/// </summary>
	public abstract class OnValueMatchAttributeBase : Attribute, IGenericEditorPlugin
	{
		private readonly string property;
		private readonly object[] values;

		protected OnValueMatchAttributeBase(string property, object[] values)
		{
			this.property = property;
			this.values = values ?? new object[0];
		}

		protected abstract void Apply(Control control, bool match);

		public void Init(GenericEditorPluginArgs args)
		{
			var binding = new ObjectDataBinding(property, args.obj);
			Control control = args.control;
			object obj = args.obj;

			Action update = () =>
			{
				if (!control.IsDisposed)
				{
					object current = binding.GetValue();
					Apply(control, Array.Exists(values, v => Equals(v, current)));
				}
			};
			update();

			PropertyChangedEventHandler onPropertyChanged = (sender, e) => update();
			Action<object, string> onValueWritten = (target, name) =>
			{
				if (ReferenceEquals(target, obj))
				{
					update();
				}
			};
			var notifying = obj as INotifyPropertyChanged;
			if (notifying != null)
			{
				notifying.PropertyChanged += onPropertyChanged;
			}
			ObjectDataBinding.ValueWritten += onValueWritten;
			control.Disposed += delegate
			{
				if (notifying != null)
				{
					notifying.PropertyChanged -= onPropertyChanged;
				}
				ObjectDataBinding.ValueWritten -= onValueWritten;
			};
		}
	}

	/// <summary>
	/// Enables the property's editor only while the named property has one of the values.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class EnableOnValueMatchAttribute : OnValueMatchAttributeBase
	{
		public EnableOnValueMatchAttribute(string property, params object[] values)
			: base(property, values)
		{
		}

		protected override void Apply(Control control, bool match)
		{
			control.Enabled = match;
		}
	}

	/// <summary>
	/// Shows the property's editor only while the named property has one of the values.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class ShowOnValueMatchAttribute : OnValueMatchAttributeBase
	{
		public ShowOnValueMatchAttribute(string property, params object[] values)
			: base(property, values)
		{
		}

		protected override void Apply(Control control, bool match)
		{
			control.Visible = match;
		}
	}

	/// <summary>
	/// Puts an extra editor above the properties of an object of this class. The editor type
	/// needs a constructor that takes the object.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IncludeOtherEditorAttribute : Attribute, IGenericEditorClassPlugin
	{
		private readonly Type editorType;

		public IncludeOtherEditorAttribute(Type editorType)
		{
			this.editorType = editorType;
		}

		public void Init(GenericEditorPluginArgs args)
		{
			args.out_ControlsToAdd.Add((Control)Activator.CreateInstance(editorType, args.obj));
		}
	}

	/// <summary>
	/// Edits the property with a drop-down list of the values a subclass offers; picking one
	/// writes it to the property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public abstract class ComboboxGeneratorAttribute : Attribute, ForAnyObjectAttribute, GenericUIAttribute
	{
		protected abstract object[] GetPossibleValues(CreateControlParams param);

		public Control CreateEditor(CreateControlParams param)
		{
			var box = new ComboBox();
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.Items.AddRange(GetPossibleValues(param));
			var binding = new ObjectDataBinding(param.prop, param.obj);
			// The current value is selected before the handler is attached, so showing it writes
			// nothing; a value not on offer leaves the list unselected.
			box.SelectedItem = binding.GetValue();
			box.SelectedIndexChanged += delegate
			{
				if (box.SelectedIndex >= 0)
				{
					binding.SetValue(box.SelectedItem);
				}
			};
			return box;
		}
	}

	/// <summary>
	/// Edits the property as text in a MyTextbox. With AllowEmpty false an empty text fails
	/// validation.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class TextboxAttribute : Attribute, ForAnyObjectAttribute, GenericUIAttribute, IValidatingAddon
	{
		public TextboxAttribute()
		{
			AllowEmpty = true;
		}

		public bool AutoSelectOnEnter { get; set; }
		public bool AllowEmpty { get; set; }
		public bool MultiLine { get; set; }

		public Control CreateEditor(CreateControlParams param)
		{
			var textbox = new MyTextbox();
			if (MultiLine)
			{
				textbox.Multiline = true;
				textbox.ScrollBars = ScrollBars.Vertical;
				// Room for about five lines.
				textbox.Height = textbox.Font.Height * 5 + 8;
			}
			if (AutoSelectOnEnter)
			{
				textbox.Enter += delegate { textbox.SelectAll(); };
			}
			textbox.ChangeBindingTo(param.obj, param.prop.Name);
			return textbox;
		}

		public bool IsValid(string propertyName, object value, IList<string> errorMessages)
		{
			return AllowEmpty || !string.IsNullOrEmpty(Convert.ToString(value));
		}
	}

	/// <summary>
	/// The property holds a time as text; validation accepts only text that reads as a time.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class TimeViaTextboxAttribute : Attribute, IValidatingAddon
	{
		public bool IsValid(string propertyName, object value, IList<string> errorMessages)
		{
			float time;
			return TableView.Row.TryStringToTime(Convert.ToString(value), out time);
		}
	}

	/// <summary>
	/// Limits of the three trackbars of the Vector3Editor that AnythingEditor shows for a Vector3
	/// property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class Vector3EditorAttribute : Attribute
	{
		private readonly Vector3 min;
		private readonly Vector3 max;

		public Vector3EditorAttribute(float minX, float maxX, float minY, float maxY, float minZ, float maxZ)
		{
			min = new Vector3(minX, minY, minZ);
			max = new Vector3(maxX, maxY, maxZ);
		}

		internal void Apply(Vector3Editor editor)
		{
			editor.Min = min;
			editor.Max = max;
		}
	}
}
