using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using MiscUtil.Collections;

namespace ZalraLix
{
    /// <summary>
    /// Extension methods on strings, numbers, delegates and collections used across the program.
    /// </summary>
    public static class ExtensionMethodsShared
    {
        #region strings

        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// The string itself, or the alternative when it is null or empty.
        /// </summary>
        public static string IfEmptyOrNull(this string s, string alternative)
        {
            return string.IsNullOrEmpty(s) ? alternative : s;
        }

        /// <summary>
        /// The first length characters, or the whole string when it is shorter. Null stays null.
        /// </summary>
        public static string Left(this string s, int length)
        {
            if (s == null || s.Length <= length)
                return s;
            return s.Substring(0, Math.Max(0, length));
        }

        /// <summary>
        /// Cuts the string to at most maxLength characters, for fields of limited size.
        /// </summary>
        public static string Limit(this string s, int maxLength)
        {
            return Left(s, maxLength);
        }

        /// <summary>
        /// The first length characters, or the whole string when it is shorter.
        /// </summary>
        public static string SubstringFromBeginning(this string s, int length)
        {
            return Left(s, length);
        }

        /// <summary>
        /// The text after the first occurrence of marker; empty when marker does not occur.
        /// </summary>
        public static string EverythingAfter(this string s, string marker)
        {
            int index = s.IndexOf(marker, StringComparison.Ordinal);
            return index < 0 ? string.Empty : s.Substring(index + marker.Length);
        }

        /// <summary>
        /// The text before the first occurrence of marker; the whole string when it does not occur.
        /// </summary>
        public static string EverythingBefore(this string s, string marker)
        {
            int index = s.IndexOf(marker, StringComparison.Ordinal);
            return index < 0 ? s : s.Substring(0, index);
        }

        /// <summary>
        /// Makes a file name (without folder) out of any text; see Utility.MakeValidFileName.
        /// </summary>
        public static string FormatAsFilename(this string s)
        {
            return Utility.MakeValidFileName(s);
        }

        /// <summary>
        /// A readable stream of the string's UTF-8 bytes.
        /// </summary>
        public static Stream ToStream(this string s)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(s));
        }

        #endregion

        #region numbers and colors

        public static float ClampTo(this float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static int ClampTo(this int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static int ClampToMax(this int value, int max)
        {
            return value > max ? max : value;
        }

        /// <summary>
        /// Rounds to the nearest whole number, halves away from zero.
        /// </summary>
        public static int Round(this float value)
        {
            return (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }

        public static bool ApproxEquals(this float a, float b, float tolerance)
        {
            return Math.Abs(a - b) <= tolerance;
        }

        public static bool IsLessThan<T>(this T a, T b) where T : IComparable
        {
            return a.CompareTo(b) < 0;
        }

        public static bool IsGreaterThan<T>(this T a, T b) where T : IComparable
        {
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Whether all bits of flag are set in value; T is an enum type.
        /// </summary>
        public static bool Has<T>(this T value, T flag) where T : struct
        {
            return ((Enum)(object)value).HasFlag((Enum)(object)flag);
        }

        /// <summary>
        /// Whether at least one of the flags is set in value (all bits of that flag); T is an enum
        /// type. An empty list gives false.
        /// </summary>
        public static bool HasAny<T>(this T value, T[] flags) where T : struct
        {
            foreach (T flag in flags)
            {
                if (value.Has(flag))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The same color with the given alpha (0 to 255).
        /// </summary>
        public static Color SetAlpha(this Color color, int alpha)
        {
            return Color.FromArgb(alpha, color);
        }

        public static float DistanceTo(this PointF a, PointF b)
        {
            float dx = a.X - b.X;
            float dy = a.Y - b.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// The smallest size that holds both: the larger width and the larger height.
        /// </summary>
        public static Size Union(this Size a, Size b)
        {
            return new Size(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));
        }

        #endregion

        #region delegates

        /// <summary>
        /// Invokes the handler if anyone is subscribed.
        /// </summary>
        public static void Fire(this Action handler)
        {
            if (handler != null)
                handler();
        }

        public static void Fire<T>(this Action<T> handler, T arg)
        {
            if (handler != null)
                handler(arg);
        }

        #endregion

        #region collections

        public static SmartEnumerable<T> ToSmartEnumerable<T>(this IEnumerable<T> source)
        {
            return new SmartEnumerable<T>(source);
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }

        /// <summary>
        /// Adds the items one by one, in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }

        /// <summary>
        /// Adds the pair unless the key is there already; an existing value is kept.
        /// </summary>
        public static void AddIfNotExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (!dictionary.ContainsKey(key))
                dictionary.Add(key, value);
        }

        /// <summary>
        /// The items' texts joined with the delimiter, e.g. "1, 2, 3".
        /// </summary>
        public static string ToStringList<T>(this IEnumerable<T> items, string delimiter = ", ")
        {
            return string.Join(delimiter, items.Select(i => i == null ? string.Empty : i.ToString()));
        }

        /// <summary>
        /// The strings joined with ", ".
        /// </summary>
        public static string ArrayToString(this IEnumerable<string> items)
        {
            return string.Join(", ", items);
        }

        /// <summary>
        /// The value that every item gives, or defaultValue when they differ or there are none.
        /// </summary>
        public static TResult SameOrDefault<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector, TResult defaultValue)
        {
            bool first = true;
            TResult common = defaultValue;
            foreach (T item in items)
            {
                TResult value = selector(item);
                if (first)
                {
                    common = value;
                    first = false;
                }
                else if (!EqualityComparer<TResult>.Default.Equals(common, value))
                {
                    return defaultValue;
                }
            }
            return first ? defaultValue : common;
        }

        /// <summary>
        /// The largest value, or the type's default (0 for numbers) when there are no items.
        /// </summary>
        public static TResult MaxOrDefault<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector) where TResult : IComparable<TResult>
        {
            bool any = false;
            TResult max = default(TResult);
            foreach (T item in items)
            {
                TResult value = selector(item);
                if (!any || value.CompareTo(max) > 0)
                    max = value;
                any = true;
            }
            return max;
        }

        /// <summary>
        /// Groups the items whose values are equal after rounding to the given number of
        /// decimals, in ascending order of that value.
        /// </summary>
        public static IEnumerable<IGrouping<float, T>> GroupByFloat<T>(this IEnumerable<T> items, Func<T, float> selector, int decimals)
        {
            return items.GroupBy(i => (float)Math.Round(selector(i), decimals, MidpointRounding.AwayFromZero)).OrderBy(g => g.Key).ToList();
        }

        public static IEnumerable<T> GetAllOfType<T>(this IEnumerable<object> items)
        {
            return items.OfType<T>();
        }

        /// <summary>
        /// The first item of type T, or null/default when there is none.
        /// </summary>
        public static T GetFirstOfType<T>(this IEnumerable<object> items)
        {
            return items.OfType<T>().FirstOrDefault();
        }

        public static bool ContainsType<T>(this IEnumerable items)
        {
            foreach (object item in items)
            {
                if (item is T)
                    return true;
            }
            return false;
        }

        #endregion

        #region streams

        /// <summary>
        /// Copies the rest of input to output.
        /// </summary>
        public static void CopyStream(this Stream input, Stream output)
        {
            input.CopyTo(output);
        }

        #endregion
    }
}
