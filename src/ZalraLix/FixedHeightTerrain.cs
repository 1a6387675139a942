using System.Linq.Bridge;
using ZalraLix;

#if ZalraLix
using ZalraLixShared;
#endif

namespace ZalraLix
{
	public class FixedHeightTerrain : IHeightDetermination
	{
		private float height;
		public static readonly FixedHeightTerrain ZeroHeight = new FixedHeightTerrain();

		/// <summary>
		/// The lowest representable float.
		/// </summary>
		public static readonly FixedHeightTerrain MinimumHeight = new FixedHeightTerrain() { height = float.MinValue };

		public float GetHeight(float x, float z)
		{
			return height;
		}
	}
}
