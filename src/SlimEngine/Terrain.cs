/*
 * An empty internal class with only a parameterless constructor and no state.
 */
using SlimEngine;
using SlimDX;

namespace SlimEngine
{
	class Terrain
	{
		public Terrain()
		{
		}
	}
}
