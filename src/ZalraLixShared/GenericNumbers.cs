/*
 * Gives arithmetic, parsing and range bounds for int and float through one generic surface, so the
 * numeric type can be chosen by a type argument. GetProviderOrNull finds the provider for T by
 * scanning this assembly once for concrete direct subclasses of GenericNumberProvider<T>. It
 * creates one instance per element type and caches it, so later calls only read the cache. The
 * interface members box MinValue and MaxValue for callers that lack the type argument.
 */
using System;

namespace ZalraLixShared
{
	public abstract class GenericNumberProvider<T> : IGenericNumberProvider where T : struct, IComparable
	{
		public abstract T MinValue { get; }
		public abstract T MaxValue { get; }
		object IGenericNumberProvider.MinValue { get { return MinValue; } }
		object IGenericNumberProvider.MaxValue { get { return MaxValue; } }
		public abstract T Add(T a, T b);
		public abstract T Subtract(T a, T b);
		public abstract T Multiply(T a, T b);
		public abstract bool TryParse(string text, out T result);
		public abstract T Average(T Begin, T End);
		//Return the distance of 2 numbers, as unsigned positive number
		public abstract T Distance(T Begin, T End);

		/// <summary>
		/// When the values are equal, both Min and Max return b.
		/// </summary>
		public T Min(T a, T b) { return (a.CompareTo(b) < 0) ? a : b; }
		public T Max(T a, T b) { return (a.CompareTo(b) > 0) ? a : b; }
	}
	
	public class IntNumberProvider : GenericNumberProvider<int>
	{
		public override int MinValue { get { return int.MinValue; } }
		public override int MaxValue { get { return int.MaxValue; } }
		public override bool TryParse(string text, out int result) { return int.TryParse(text, out result); }
		public override int Add(int a, int b) { return a + b; }
		public override int Multiply(int a, int b) { return a * b; }
		public override int Subtract(int a, int b) { return a - b; }
		/// <summary>
		/// Adds half the difference to Begin rather than halving the sum. For example, 2 and 7 give
		/// 2 + 5/2 = 4, because integer division truncates toward zero.
		/// </summary>
		public override int Average(int Begin, int End) { return Begin + (End - Begin) / 2;  }
		public override int Distance(int Begin, int End) { return Math.Abs(End - Begin); }
	}
	
	public class FloatNumberProvider : GenericNumberProvider<float>
	{
		public override float MinValue { get { return float.MinValue; } }
		public override float MaxValue { get { return float.MaxValue; } }
		public override bool TryParse(string text, out float result) { return float.TryParse(text, out result); }
		public override float Add(float a, float b) { return a + b; }
		public override float Multiply(float a, float b) { return a * b; }
		public override float Subtract(float a, float b) { return a - b; }
		public override float Average(float Begin, float End) { return Begin + (End - Begin) * 0.5f; }
		public override float Distance(float Begin, float End) { return Math.Abs(End - Begin); }
	}

	public static class GenericNumbers
	{
		static System.Collections.Generic.Dictionary<Type, object> cache = new System.Collections.Generic.Dictionary<Type, object>();
		static bool isCacheFilled = false;
		public static GenericNumberProvider<T> GetProviderOrNull<T>() where T : struct, IComparable
		{
			if (isCacheFilled == false)
			{
				foreach (Type t in typeof(GenericNumbers).Assembly.GetTypes())
					if (t.IsAbstract == false && t.BaseType != null && t.BaseType.IsGenericType == true && t.BaseType.GetGenericTypeDefinition() == typeof(GenericNumberProvider<>))
						cache[t.BaseType.GetGenericArguments()[0]] = Activator.CreateInstance(t);
				isCacheFilled = true;
			}
			// A type without a registered provider yields null rather than an exception.
			if (cache.ContainsKey(typeof(T)) == false)
				return null;
			return (GenericNumberProvider<T>)cache[typeof(T)];
		}
	}
}
