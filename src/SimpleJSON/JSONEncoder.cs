/*
 * Serializes an object graph to JSON text. Encode creates a fresh encoder whose StringBuilder
 * collects the output. Value dispatches on the runtime type to writers for null, strings, numbers,
 * booleans, dictionaries, sequences, enums and JObject, and recurses into dictionary values and
 * sequence items. Each Encode call owns its own builder, and unsupported types throw
 * ArgumentException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
namespace SimpleJSON
{
	public class JSONEncoder
	{
		private readonly StringBuilder _sb = new StringBuilder();

		/// <summary>
		/// The constructor is private, so instances only come from Encode, one per call.
		/// </summary>
		private JSONEncoder()
		{
		}

		/// <summary>
		/// Characters with short JSON escapes; other characters outside printable ASCII are handled
		/// in String.
		/// </summary>
		internal static readonly Dictionary<char, string> EscapeMap =
			new Dictionary<char, string>
			{
				{'"', "\\\""},
				{'\\', "\\\\"},
				{'\b', "\\b"},
				{'\f', "\\f"},
				{'\n', "\\n"},
				{'\r', "\\r"},
				{'\t', "\\t"},
				{'\u2028', "\\u2028"},
				{'\u2029', "\\u2029"}
			};

		public static string Encode(object obj)
		{
			var t = new JSONEncoder();
			t.Value(obj);
			return t._sb.ToString();
		}

		private void Value(object obj)
		{
			// The order of these checks matters. string comes before IEnumerable, and IDictionary
			// comes before IEnumerable, because both are enumerable and would otherwise be written
			// as arrays. Enums are converted to their underlying integer type and dispatched
			// again.
			if (obj == null)
				Null();
			else if (obj is string)
				String((string)obj);
			else if (obj is float)
				Float((float)obj);
			else if (obj is double)
				Double((double)obj);
			else if (obj is int)
				Int((int)obj);
			else if (obj is uint)
				UInt((uint)obj);
			else if (obj is long)
				Int((long)obj);
			else if (obj is ulong)
				UInt((ulong)obj);
			else if (obj is short)
				Int((short)obj);
			else if (obj is ushort)
				UInt((ushort)obj);
			else if (obj is byte)
				UInt((byte)obj);
			else if (obj is bool)
				Bool((bool)obj);
			else if (obj is IDictionary)
				Object((IDictionary)obj);
			else if (obj is IEnumerable)
				Array((IEnumerable)obj);
			else if (obj is Enum)
				Value(System.Convert.ChangeType(obj, Enum.GetUnderlyingType(obj.GetType())));
			else if (obj is JObject)
			{
				var t = (JObject)obj;
				switch (t.Kind)
				{
					case JObjectKind.Array:
						Array(t.ArrayValue);
						break;
					case JObjectKind.Boolean:
						Bool(t.BooleanValue);
						break;
					case JObjectKind.Null:
						Null();
						break;
					case JObjectKind.Number:
						// Fractional numbers are written as double, negative integers as long, and
						// other integers as ulong, which keeps the full unsigned range.
						if (t.IsFractional)
							Double(t.DoubleValue);
						else if (t.IsNegative)
							Int(t.LongValue);
						else
							UInt(t.ULongValue);
						break;
					case JObjectKind.Object:
						Object(t.ObjectValue);
						break;
					case JObjectKind.String:
						String(t.StringValue);
						break;
					default:
						throw new ArgumentException("Unable to encode value of type " + obj.GetType().Name, "JSONEncoder.Value");
				}
			}
			else
				throw new ArgumentException("Unable to encode value of type " + obj.GetType().Name, "JSONEncoder.Value");
		}

		private void Null()
		{
			_sb.Append("null");
		}

		private void String(string obj)
		{
			_sb.Append('\"');
			foreach (var c in obj)
				if (EscapeMap.ContainsKey(c))
					_sb.Append(EscapeMap[c]);
				else if (c > 0x80 || c < ' ')
					_sb.Append("\\u" + System.Convert.ToString((int)c, 16).ToUpper(CultureInfo.InvariantCulture).PadLeft(4, '0'));
				else
					_sb.Append(c);
			_sb.Append('\"');
		}

		private void Float(float obj)
		{
			_sb.Append(obj.ToString(CultureInfo.InvariantCulture));
		}

		private void Double(double obj)
		{
			_sb.Append(obj.ToString(CultureInfo.InvariantCulture));
		}

		private void Int(long obj)
		{
			_sb.Append(obj.ToString(CultureInfo.InvariantCulture));
		}

		private void UInt(ulong obj)
		{
			_sb.Append(obj.ToString(CultureInfo.InvariantCulture));
		}

		private void Bool(bool obj)
		{
			_sb.Append(obj ? "true" : "false");
		}

		private void Object(IDictionary obj)
		{
			bool first = true;
			_sb.Append('{');
			foreach (DictionaryEntry entry in obj)
			{
				// A non-string key aborts the whole Encode call with ArgumentException, and the
				// partly built output is never returned.
				if (!(entry.Key is string))
					throw new ArgumentException("JSON objects must have string valued keys", "value");
				if (!first)
					_sb.Append(',');
				String((string)entry.Key);
				_sb.Append(':');
				Value(entry.Value);
				first = false;
			}
			_sb.Append('}');
		}

		private void Array(IEnumerable obj)
		{
			// first suppresses the comma before the first item, so an empty sequence is written as
			// [].
			bool first = true;
			_sb.Append('[');
			foreach (var t in obj)
			{
				if (!first)
					_sb.Append(',');
				Value(t);
				first = false;
			}
			_sb.Append(']');
		}
	}
}
