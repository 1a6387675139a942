/*
 * List of data points that can build a point from two floats. Its lookup returns the Y of the
 * first point in list order strictly within epsilon of x, or throws when there is none.
 */
using System;
using System.Collections.Generic;

namespace ZalraLix.Interpolation
{
	public class DataCollection<T> : List<T> where T : IDataPoint, new()
	{
		public DataCollection()
		{
		}

		public void Add(float x, float y)
		{
			T dp = new T { X = x, Y = y };
			Add(dp);
		}

		public float GetNearestY(float x, float epsilon)
		{
			foreach (T dp in this)
			{
				if (Math.Abs(dp.X - x) < epsilon)
					return dp.Y;
			}
			throw new InvalidOperationException(@"No nearby point found.");
		}
	}
}
