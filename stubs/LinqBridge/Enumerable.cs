// Stand-in for LinqBridge's System.Linq.Bridge.Enumerable (not served): the operators the program calls,
// each handing on to System.Linq, plus LinqBridge's MinElement.
using System;
using System.Collections;
using System.Collections.Generic;
using Std = System.Linq.Enumerable;

namespace System.Linq.Bridge
{
    public static class Enumerable
    {
        public static List<T> ToList<T>(this IEnumerable<T> source) { return Std.ToList(source); }
        public static T[] ToArray<T>(this IEnumerable<T> source) { return Std.ToArray(source); }
        public static IEnumerable<TResult> Select<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) { return Std.Select(source, selector); }
        public static IEnumerable<TResult> SelectMany<T, TResult>(this IEnumerable<T> source, Func<T, IEnumerable<TResult>> selector) { return Std.SelectMany(source, selector); }
        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Std.Where(source, predicate); }
        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, int, bool> predicate) { return Std.Where(source, predicate); }
        public static IEnumerable<TResult> OfType<TResult>(this IEnumerable source) { return Std.OfType<TResult>(source); }
        public static IEnumerable<TResult> Cast<TResult>(this IEnumerable source) { return Std.Cast<TResult>(source); }
        public static bool Any<T>(this IEnumerable<T> source) { return Std.Any(source); }
        public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Std.Any(source, predicate); }
        public static bool All<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Std.All(source, predicate); }
        public static T First<T>(this IEnumerable<T> source) { return Std.First(source); }
        public static T First<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Std.First(source, predicate); }
        public static T FirstOrDefault<T>(this IEnumerable<T> source) { return Std.FirstOrDefault(source); }
        public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Std.FirstOrDefault(source, predicate); }
        public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate, T defaultValue)
        {
            foreach (T item in source)
                if (predicate(item))
                    return item;
            return defaultValue;
        }
        public static T Last<T>(this IEnumerable<T> source) { return Std.Last(source); }
        public static int Count<T>(this IEnumerable<T> source) { return Std.Count(source); }
        public static int Count<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return Std.Count(source, predicate); }
        public static bool Contains<T>(this IEnumerable<T> source, T value) { return Std.Contains(source, value); }
        public static bool Contains<T>(this IEnumerable<T> source, T value, IEqualityComparer<T> comparer) { return Std.Contains(source, value, comparer); }
        public static float Min<T>(this IEnumerable<T> source, Func<T, float> selector) { return Std.Min(source, selector); }
        public static int Min<T>(this IEnumerable<T> source, Func<T, int> selector) { return Std.Min(source, selector); }
        public static float Max<T>(this IEnumerable<T> source, Func<T, float> selector) { return Std.Max(source, selector); }
        public static int Max<T>(this IEnumerable<T> source, Func<T, int> selector) { return Std.Max(source, selector); }
        public static T Single<T>(this IEnumerable<T> source) { return Std.Single(source); }
        public static int Sum<T>(this IEnumerable<T> source, Func<T, int> selector) { return Std.Sum(source, selector); }
        public static float Sum<T>(this IEnumerable<T> source, Func<T, float> selector) { return Std.Sum(source, selector); }
        public static IOrderedEnumerable<T> OrderByDescending<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) { return Std.OrderByDescending(source, keySelector); }
        public static IOrderedEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) { return Std.OrderBy(source, keySelector); }
        public static IEnumerable<IGrouping<TKey, T>> GroupBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) { return Std.GroupBy(source, keySelector); }
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source) { return Std.Distinct(source); }
        public static IEnumerable<T> Except<T>(this IEnumerable<T> first, IEnumerable<T> second) { return Std.Except(first, second); }
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> first, IEnumerable<T> second) { return Std.Concat(first, second); }
        public static IEnumerable<int> Range(int start, int count) { return Std.Range(start, count); }

        /// <summary>The element whose key is smallest (the first of equals).</summary>
        public static T MinElement<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
        {
            return Extreme(source, selector, -1);
        }

        /// <summary>The element whose key is largest (the first of equals).</summary>
        public static T MaxElement<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
        {
            return Extreme(source, selector, 1);
        }

        private static T Extreme<T, TKey>(IEnumerable<T> source, Func<T, TKey> selector, int sign)
        {
            Comparer<TKey> comparer = Comparer<TKey>.Default;
            bool found = false;
            T best = default(T);
            TKey bestKey = default(TKey);
            foreach (T item in source)
            {
                TKey key = selector(item);
                if (!found || Math.Sign(comparer.Compare(key, bestKey)) == sign)
                {
                    found = true;
                    best = item;
                    bestKey = key;
                }
            }
            if (!found)
                throw new InvalidOperationException("Sequence contains no elements");
            return best;
        }
    }
}
