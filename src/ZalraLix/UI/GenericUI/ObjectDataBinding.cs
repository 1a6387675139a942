using System;
using System.Reflection;

namespace ZalraLix.UI
{
	/// <summary>
	/// Reads and writes one property of one object through reflection, for the editor controls
	/// that show that property.
	/// </summary>
	public class ObjectDataBinding
	{
		/// <summary>
		/// Raised after SetValue wrote a property, with the object and the property name, so that
		/// editors showing the same object can follow a change made through another control.
		/// </summary>
		internal static event Action<object, string> ValueWritten;

		private readonly object obj;
		private readonly PropertyInfo property;

		public ObjectDataBinding(string propertyName, object obj)
			: this(obj == null ? null : FindProperty(obj.GetType(), propertyName), obj)
		{
		}

		public ObjectDataBinding(PropertyInfo property, object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			if (property == null)
			{
				throw new ArgumentNullException("property");
			}
			this.obj = obj;
			this.property = property;
		}

		public string PropertyName
		{
			get { return property.Name; }
		}

		internal Type PropertyType
		{
			get { return property.PropertyType; }
		}

		public object GetValue()
		{
			return property.GetValue(obj, null);
		}

		/// <summary>
		/// A number of another type is converted, so a trackbar can read an int property as float.
		/// </summary>
		public T GetValue<T>()
		{
			object value = GetValue();
			if (value is T || value == null)
			{
				return (T)value;
			}
			return (T)Convert(value, typeof(T));
		}

		/// <summary>
		/// A number of another type is converted to the property's type first; a float written to
		/// an int property is rounded.
		/// </summary>
		public void SetValue(object value)
		{
			if (value != null && !property.PropertyType.IsInstanceOfType(value))
			{
				value = Convert(value, property.PropertyType);
			}
			property.SetValue(obj, value, null);

			var written = ValueWritten;
			if (written != null)
			{
				written(obj, property.Name);
			}
		}

		private static object Convert(object value, Type type)
		{
			if (type.IsEnum)
			{
				return Enum.ToObject(type, value);
			}
			if (type == typeof(int) && (value is float || value is double))
			{
				return (int)Math.Round(System.Convert.ToDouble(value));
			}
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The most derived declaration wins, so a property redeclared with "new" is found without
		/// an ambiguity error. Non-public properties are found too.
		/// </summary>
		internal static PropertyInfo FindProperty(Type type, string propertyName)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo found = t.GetProperty(propertyName, flags);
				if (found != null)
				{
					return found;
				}
			}
			throw new ArgumentException("Type " + type.Name + " has no property " + propertyName + ".", "propertyName");
		}
	}

	/// <summary>
	/// ObjectDataBinding whose plain GetValue returns the property's type.
	/// </summary>
	public class MyDataBinding<T> : ObjectDataBinding
	{
		public MyDataBinding(string propertyName, object obj)
			: base(propertyName, obj)
		{
		}

		public new T GetValue()
		{
			return GetValue<T>();
		}
	}
}
