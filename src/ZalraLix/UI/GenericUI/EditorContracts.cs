using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace ZalraLix.UI
{
	/// <summary>
	/// An editor that changes the bound object in place, for example the fields of one channel
	/// assignment. GenericEditorMutableAttribute creates it and binds it to the property's value.
	/// </summary>
	public interface IMutableEditControl
	{
		void ChangeBindingTo(object obj, CreateControlParams param);
	}

	/// <summary>
	/// An editor for a property whose value is replaced as a whole on every change, such as a
	/// vector. The binding names the owning object and the property.
	/// </summary>
	public interface IImmutableEditControl
	{
		void ChangeBindingTo(object obj, string property);
		void ChangeBindingTo(object obj, PropertyInfo property);

		/// <summary>
		/// Keeps the bound property and points it at another object.
		/// </summary>
		void RecreateTheBinding(object newObj);
	}

	/// <summary>
	/// An editor that can reload its shown value from its binding, used by RefreshOnEventAttribute
	/// when the model changes behind the editor's back.
	/// </summary>
	public interface IRefreshableControl
	{
		void UpdateFromBinding();
	}

	/// <summary>
	/// A property attribute that creates the whole editor for its property. AnythingEditor allows
	/// at most one per property and prefers it to every editor it would pick by type.
	/// </summary>
	public interface ForAnyObjectAttribute
	{
		/// <returns>The editor, or null for none.</returns>
		Control CreateEditor(CreateControlParams param);
	}

	/// <summary>
	/// Marks attributes that belong to the generic editor UI.
	/// </summary>
	public interface GenericUIAttribute
	{
	}

	/// <summary>
	/// A property attribute that adjusts the editor AnythingEditor created for its property, after
	/// creation and before the editor is placed.
	/// </summary>
	public interface IGenericEditorPlugin
	{
		void Init(GenericEditorPluginArgs args);
	}

	/// <summary>
	/// A class attribute that adds controls above all property editors of an object of that
	/// class, through GenericEditorPluginArgs.out_ControlsToAdd.
	/// </summary>
	public interface IGenericEditorClassPlugin
	{
		void Init(GenericEditorPluginArgs args);
	}

	public class GenericEditorPluginArgs
	{
		public readonly object obj;
		/// <summary>
		/// Null for class plugins.
		/// </summary>
		public readonly PropertyInfo prop;
		/// <summary>
		/// The property's editor; null for class plugins.
		/// </summary>
		public readonly Control control;
		/// <summary>
		/// Filled by class plugins; AnythingEditor stacks these controls in list order.
		/// </summary>
		public readonly List<Control> out_ControlsToAdd = new List<Control>();

		public GenericEditorPluginArgs(object obj, PropertyInfo prop, Control control)
		{
			this.obj = obj;
			this.prop = prop;
			this.control = control;
		}
	}

	public static class GenericUIAttributeUtils
	{
		/// <summary>
		/// Rejects an editor attribute placed on a property it cannot edit.
		/// </summary>
		public static void ThrowCannotUseHere(GenericUIAttribute attribute, CreateControlParams param)
		{
			throw new InvalidOperationException(attribute.GetType().Name + " cannot edit " + param.obj.GetType().Name + "." +
				param.prop.Name + " of type " + param.prop.PropertyType.Name + ".");
		}
	}
}
