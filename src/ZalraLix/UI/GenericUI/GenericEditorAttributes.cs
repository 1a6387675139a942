using System;
using System.ComponentModel;
using System.Windows.Forms;
using SlimDX;

namespace ZalraLix.UI.GenericUI
{
	/// <summary>
	/// Property bag keys that the export editors read from CreateControlParams.propertyBag.
	/// </summary>
	public static class GenericEditor
	{
		/// <summary>
		/// The ChannelAssignmentConverter that formats and parses channel assignments.
		/// </summary>
		public const string propertyBagKeyConverter = "#converter";

		/// <summary>
		/// The AdapterHost (the choreography) of the edited cue.
		/// </summary>
		public const string propertyBagKeyData_Cue = "#data_Cue";
	}

	/// <summary>
	/// Creates an editor that changes the property's value in place (an IMutableEditControl) for
	/// properties of the type given to the constructor, and binds it to the current value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public abstract class GenericEditorMutableAttribute : Attribute, ForAnyObjectAttribute, GenericUIAttribute
	{
		private readonly Type editedType;

		protected GenericEditorMutableAttribute(Type editedType)
		{
			this.editedType = editedType;
		}

		protected abstract IMutableEditControl CreateEditor_internal(CreateControlParams param);

		public Control CreateEditor(CreateControlParams param)
		{
			if (!editedType.IsAssignableFrom(param.prop.PropertyType))
			{
				GenericUIAttributeUtils.ThrowCannotUseHere(this, param);
			}
			IMutableEditControl editor = CreateEditor_internal(param);
			editor.ChangeBindingTo(param.prop.GetValue(param.obj, null), param);
			return (Control)editor;
		}
	}

	/// <summary>
	/// Reloads the property's editor whenever the object raises PropertyChanged, for any property
	/// name, since models often raise names that differ from their property names.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class RefreshOnPropertyChangedAttribute : RefreshOnEventAttribute
	{
		protected override Action Subscribe(object obj, string propertyName, Action refresh)
		{
			var notifying = obj as INotifyPropertyChanged;
			if (notifying == null)
			{
				return null;
			}
			PropertyChangedEventHandler handler = (sender, e) => refresh();
			notifying.PropertyChanged += handler;
			return () => notifying.PropertyChanged -= handler;
		}
	}

	/// <summary>
	/// Reloads the property's editor whenever the BaseModel raises Changed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class RefreshOnBaseModelChangedAttribute : RefreshOnEventAttribute
	{
		protected override Action Subscribe(object obj, string propertyName, Action refresh)
		{
			var model = obj as BaseModel;
			if (model == null)
			{
				return null;
			}
			BaseModel.ChangedDelegate handler = () => refresh();
			model.Changed += handler;
			return () => model.Changed -= handler;
		}
	}

	/// <summary>
	/// Edits a Vector3 property with a Vector2Editor: X and Z on trackbars within the given
	/// limits, Y kept as it is.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class Vector2EditorAttribute : Attribute, ForAnyObjectAttribute, GenericUIAttribute
	{
		private readonly float minX, maxX, minZ, maxZ;

		public Vector2EditorAttribute(float minX, float maxX, float minZ, float maxZ)
		{
			this.minX = minX;
			this.maxX = maxX;
			this.minZ = minZ;
			this.maxZ = maxZ;
		}

		public Control CreateEditor(CreateControlParams param)
		{
			if (param.prop.PropertyType != typeof(Vector3))
			{
				GenericUIAttributeUtils.ThrowCannotUseHere(this, param);
			}
			var editor = new Vector2Editor();
			editor.Min = new Vector3(minX, editor.Min.Y, minZ);
			editor.Max = new Vector3(maxX, editor.Max.Y, maxZ);
			editor.ChangeBindingTo(param.obj, param.prop);
			return editor;
		}
	}

	/// <summary>
	/// Edits an int property as a whole number typed into an IntTextbox.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class IntTextboxAttribute : Attribute, ForAnyObjectAttribute, GenericUIAttribute
	{
		public Control CreateEditor(CreateControlParams param)
		{
			var textbox = new IntTextbox();
			textbox.ChangeBindingTo(param.obj, param.prop.Name);
			return textbox;
		}
	}

	/// <summary>
	/// Edits a firing module's channel count: a whole number of at least one channel.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class ModuleChannelCountEditorAttribute : Attribute, ForAnyObjectAttribute, GenericUIAttribute
	{
		public Control CreateEditor(CreateControlParams param)
		{
			var textbox = new IntTextbox();
			textbox.Minimum = 1;
			textbox.ChangeBindingTo(param.obj, param.prop.Name);
			return textbox;
		}
	}
}
