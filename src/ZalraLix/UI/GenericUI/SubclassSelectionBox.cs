using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalraLix.UI.GenericUI
{
	/// <summary>
	/// Drop-down list of the concrete subclasses of a class, for picking which type a property
	/// should hold. SelectedItem is the chosen type.
	/// </summary>
	public class SubclassSelectionBox : ComboBox
	{
		public delegate bool FilterDelegate(Type type);

		/// <summary>
		/// Where an entry's text comes from: the type's DescriptionAttribute (such as Ld), or the
		/// UIText of a new instance of an IUITextProvider type. Without either the type name is
		/// shown.
		/// </summary>
		public enum UITextEnum
		{
			Description,
			UITextProvider
		}

		private sealed class Entry
		{
			public Type Type;
			public string Text;

			public override string ToString()
			{
				return Text;
			}
		}

		public Type ParentClass { get; set; }

		public UITextEnum UITextMode { get; set; }

		/// <summary>
		/// Lists every non-abstract type of the parent class's assembly that derives from it (the
		/// parent itself included) and passes the filter, sorted by text.
		/// </summary>
		public void FillItems(Type parentClass, FilterDelegate filter)
		{
			ParentClass = parentClass;
			var entries = new List<Entry>();
			foreach (Type type in parentClass.Assembly.GetTypes())
			{
				if (!type.IsAbstract && !type.IsInterface && parentClass.IsAssignableFrom(type) && (filter == null || filter(type)))
				{
					entries.Add(new Entry { Type = type, Text = GetUIText(type) });
				}
			}
			entries.Sort((a, b) => string.Compare(a.Text, b.Text, StringComparison.CurrentCulture));

			BeginUpdate();
			Items.Clear();
			Items.AddRange(entries.ToArray());
			EndUpdate();
		}

		private string GetUIText(Type type)
		{
			if (UITextMode == UITextEnum.UITextProvider)
			{
				if (typeof(IUITextProvider).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
				{
					return ((IUITextProvider)Activator.CreateInstance(type)).UIText;
				}
			}
			else
			{
				var description = (DescriptionAttribute)Attribute.GetCustomAttribute(type, typeof(DescriptionAttribute), false);
				if (description != null)
				{
					return description.Description;
				}
			}
			return type.Name;
		}

		/// <summary>
		/// Null when nothing is selected. Setting a type that is not listed clears the selection.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Type SelectedItem
		{
			get
			{
				var entry = base.SelectedItem as Entry;
				return entry == null ? null : entry.Type;
			}
			set
			{
				for (int i = 0; i < Items.Count; i++)
				{
					if (((Entry)Items[i]).Type == value)
					{
						SelectedIndex = i;
						return;
					}
				}
				SelectedIndex = -1;
			}
		}
	}
}
