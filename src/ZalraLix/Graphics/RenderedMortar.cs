/*
 * An empty class with just a parameterless constructor and no state.
 */
using SlimDX;

namespace ZalraLix.Graphics
{
	public class RenderedMortar
	{
		public RenderedMortar()
		{
		}

	}
}
