using System;

namespace ZalraLix.Interpolation
{
	public class LinearInterpolator<T> : Interpolator<T> where T : IDataPoint, new()
	{
		public LinearInterpolator()
		{
		}

		/// <summary>
		/// With equal x values the division is skipped and y0 is returned.
		/// </summary>
		public float Interpolate(float y0, float x0, float y1, float x1, float x)
		{
			if (x1 - x0 == 0) return y0;
			return y0 + (x - x0)*(y1 - y0)/(x1 - x0);
		}

		/// <summary>
		/// Expects points sorted by ascending X. Outside the range, the first or last two points
		/// extrapolate: with points (0,0) and (1,10), x = 2 gives 20.
		/// </summary>
		public float Interpolate(DataCollection<T> col, float x)
		{
			if (col.Count == 0)
			{
				throw new ArgumentException(@"No data in collection");
			}
			int start = -1;
			int end = -1;
			// Finds the last point strictly left of x; a point exactly at x is therefore treated
			// as the right end.
			for (int i = col.Count - 1; i >= 0; i--)
			{
				if (col[i].X < x)
				{
					start = i;
					break;
				}
			}
			if (start == -1)
			{
				//use first point
				start = 0;
				if (col.Count == 1) //only 1 point, use it
				{
					end = start;
				}
				else //with multiple there is another
				{
					end = start + 1;
				}
			}
			else if (start == col.Count - 1) //we are on the last one
			{
				if (col.Count == 1) //only 1 point, use it
				{
					end = start;
				}
				else //two points, move start back one
				{
					end = start;
					start--;
				}
			}
			else //there must be two, so just use that one
			{
				end = start + 1;
			}

			T s = col[start];
			T e = col[end];
			return Interpolate(s.Y, s.X, e.Y, e.X, x);
		}
	}
}
