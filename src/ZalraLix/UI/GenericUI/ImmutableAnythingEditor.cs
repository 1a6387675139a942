using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace ZalraLix.UI.GenericUI
{
	/// <summary>
	/// Edits the value of a property as a whole: an AnythingEditor shows the properties of a copy
	/// of the value, and after every change made through it a fresh copy is assigned to the
	/// property, so the owner's setter sees each change.
	/// </summary>
	public class ImmutableAnythingEditor : UserControl, IImmutableEditControl, IRefreshableControl
	{
		private readonly string context;
		private ObjectDataBinding binding;
		private AnythingEditor editor;

		/// <summary>
		/// The copy the inner editor changes.
		/// </summary>
		private object workingCopy;

		/// <summary>
		/// The value last assigned to the property; while the property still holds it, a refresh
		/// keeps the editor as it is.
		/// </summary>
		private object lastWritten;

		/// <summary>
		/// Set while a copy is assigned, so the model's change events do not rebuild the editor
		/// the user is working in.
		/// </summary>
		private bool writingBack;

		/// <param name="contexts">The outer editor's contexts; the value's properties are
		/// filtered by the same context.</param>
		public ImmutableAnythingEditor(object obj, string property, IList<string> contexts)
		{
			context = contexts != null && contexts.Count > 0 ? contexts[0] : "";
			ObjectDataBinding.ValueWritten += OnValueWritten;
			PropertyInfo prop = ObjectDataBinding.FindProperty(obj.GetType(), property);
			ChangeBindingTo(obj, prop);
			// The outer editor wires refresh attributes only for the editors it creates itself, so
			// this editor wires those of its property.
			foreach (RefreshOnEventAttribute refresh in prop.GetCustomAttributes(typeof(RefreshOnEventAttribute), true))
			{
				refresh.SubscribeToChanged(obj, this, property);
			}
		}

		public void ChangeBindingTo(object obj, string property)
		{
			ChangeBindingTo(obj, ObjectDataBinding.FindProperty(obj.GetType(), property));
		}

		public void ChangeBindingTo(object obj, PropertyInfo property)
		{
			binding = new ObjectDataBinding(property, obj);
			lastWritten = null;
			Rebuild();
		}

		public void RecreateTheBinding(object newObj)
		{
			ChangeBindingTo(newObj, binding.PropertyName);
		}

		public void UpdateFromBinding()
		{
			if (writingBack || binding == null)
			{
				return;
			}
			object current = binding.GetValue();
			if (lastWritten != null && Equals(current, lastWritten))
			{
				return;
			}
			Rebuild();
		}

		private void Rebuild()
		{
			workingCopy = Copy(binding.GetValue());
			if (workingCopy == null)
			{
				if (editor != null)
				{
					editor.Visible = false;
				}
				Height = 0;
				return;
			}
			if (editor == null)
			{
				editor = new AnythingEditor(workingCopy, context, false, null);
				editor.Dock = DockStyle.Fill;
				Controls.Add(editor);
			}
			else
			{
				editor.ChangeBindingTo(workingCopy, context, null);
				editor.Visible = true;
			}

			int bottom = 0;
			foreach (Control control in editor.Controls)
			{
				bottom = Math.Max(bottom, control.Bottom + control.Margin.Bottom);
			}
			Height = bottom;
		}

		private void OnValueWritten(object target, string propertyName)
		{
			if (workingCopy == null || !ReferenceEquals(target, workingCopy))
			{
				return;
			}
			writingBack = true;
			try
			{
				lastWritten = Copy(workingCopy);
				binding.SetValue(lastWritten);
			}
			finally
			{
				writingBack = false;
			}
		}

		/// <summary>
		/// A boxed struct is copied by unboxing; a class through ICloneable if it has it,
		/// otherwise member by member.
		/// </summary>
		private static object Copy(object value)
		{
			if (value == null || value is string)
			{
				return value;
			}
			if (value.GetType().IsValueType)
			{
				return CopyBox(value);
			}
			var cloneable = value as ICloneable;
			if (cloneable != null)
			{
				return cloneable.Clone();
			}
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
		}

		/// <summary>
		/// Returns a new box holding the same struct value.
		/// </summary>
		private static object CopyBox(object box)
		{
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, null);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ObjectDataBinding.ValueWritten -= OnValueWritten;
			}
			base.Dispose(disposing);
		}
	}
}
