/*
 * Attribute and parameter types that AnythingEditor reads while building editors.
 * PriorityAttribute supplies the sort key for property order,
 * InheritAttributesFromInterfaceAttribute names interfaces whose same-named properties lend their
 * attributes, and AutofocusHereAttribute marks the editor to focus. CreateControlParams carries
 * the property, its owner, the display name and the property bag into a ForAnyObjectAttribute's
 * CreateEditor and carries the label choices back. SelectMultipleAttribute is one such attribute,
 * building a checked list from two binding lists.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using ZalraLix.UI.GenericUI;
using ZalraLixShared.GenericUI;
using ZalraLixShared.UI;

namespace ZalraLix.UI
{
	public sealed class PriorityAttribute : Attribute, IPriorityAttribute
	{
		public int Priority
		{
			get;
			private set;
		}

		public PriorityAttribute(int prio)
		{
			Priority = prio;
		}
	}

	public class CreateControlParams
	{
		public PropertyInfo prop;
		public object obj;
		public string nameWithoutColon;
		/// <summary>
		/// AnythingEditor reads both outputs after CreateEditor; an empty override text keeps the
		/// default "Name:" label.
		/// </summary>
		public bool out_addLabel = true;
		public string out_overrideLabelText = "";

		public MyPropertyBag propertyBag = new MyPropertyBag();

		public CreateControlParams(PropertyInfo prop, object obj, string nameWithoutColon, MyPropertyBag customInfoOrNull)
		{
			this.prop = prop;
			this.obj = obj;
			this.nameWithoutColon = nameWithoutColon;

			if (customInfoOrNull != null)
			{
				propertyBag = customInfoOrNull;
			}
		}

		/// <summary>
		/// Builds the same TypeName.PropertyName:aspect key AnythingEditor uses, such as
		/// "Foo.Speed:LocDisplayName".
		/// </summary>
		public bool TryGetOverride<T>(string aspect, ref T val)
		{
			string key = obj.GetType().Name + "." + prop.Name + ":" + aspect;
			return propertyBag.TryGetOverride(key, ref val);
		}
	}
	
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public class AutofocusHereAttribute : Attribute
	{
		
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public sealed class InheritAttributesFromInterfaceAttribute : Attribute
	{
		public readonly Type interfaceType;

		public InheritAttributesFromInterfaceAttribute(Type intType)
		{
			interfaceType = intType;
		}
	}

	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class SelectMultipleAttribute : Attribute, ForAnyObjectAttribute, GenericUIAttribute
	{
		public readonly string PossibleValuesPath;

		public SelectMultipleAttribute(string possibleValuesPath)
		{
			PossibleValuesPath = possibleValuesPath;
		}

		public Control CreateEditor(CreateControlParams param)
		{
			var onObj = (System.ComponentModel.IBindingList) param.prop.GetValue(param.obj, null);

			System.ComponentModel.IBindingList possibleItems;

			// A "pb:" path names a property bag entry, so "pb:items" reads entry "items"; the
			// property's own list holds the current selection.
			if (PossibleValuesPath.StartsWith("pb:"))
			{
				possibleItems = (System.ComponentModel.IBindingList) param.propertyBag[PossibleValuesPath.Replace("pb:", "")];
			}
			else
			{
				throw new NotImplementedException();
			}

			return new BindableCheckedItemsBox(possibleItems, onObj);
		}
	}
}
