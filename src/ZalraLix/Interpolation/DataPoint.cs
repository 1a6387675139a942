/*
 * Plain X/Y point whose Equals overload compares both coordinates exactly; it does not override
 * object.Equals.
 */
namespace ZalraLix.Interpolation
{
	using System.Diagnostics.CodeAnalysis;

	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
	public struct DataPoint : IDataPoint
	{
		public DataPoint(float p_x, float p_y)
		{
			this.X = p_x;
			this.Y = p_y;
		}

		public float X { get; set; }
		public float Y { get; set; }

		public bool Equals(DataPoint other)
		{
			return X == other.X && Y == other.Y;
		}
	}
}
