using System.Collections.Generic;
using SlimEngine.Helper;

namespace SlimEngine
{
    public static class SlimUtility
    {
        /// <summary>
        /// True when both arrays are null, or have the same length and equal elements.
        /// </summary>
        public static bool ArrayEquals<T>(T[] a, T[] b)
        {
            if (a == b) return true;
            if (a == null || b == null || a.Length != b.Length) return false;
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < a.Length; i++)
                if (!comparer.Equals(a[i], b[i]))
                    return false;
            return true;
        }

        public static T[] ToArray<T>(IList<T> list)
        {
            T[] result = new T[list.Count];
            list.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Splits start..endInclusive into ranges of at most maxSize, e.g. 0..9 with 4 gives 0..3,
        /// 4..7 and 8..9.
        /// </summary>
        public static IList<IntRange> GetChunks(int start, int endInclusive, int maxSize)
        {
            var result = new List<IntRange>();
            for (int s = start; s <= endInclusive; s += maxSize)
                result.Add(new IntRange(s, System.Math.Min(s + maxSize - 1, endInclusive)));
            return result;
        }

        /// <summary>
        /// Sorts the list in place; stable, and fast for lists that are nearly sorted already, as
        /// depth-sorted lists are from one frame to the next.
        /// </summary>
        public static void InsertionSort<T>(IList<T> list, IComparer<T> comparer)
        {
            for (int i = 1; i < list.Count; i++)
            {
                T item = list[i];
                int j = i - 1;
                while (j >= 0 && comparer.Compare(list[j], item) > 0)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = item;
            }
        }
    }
}
