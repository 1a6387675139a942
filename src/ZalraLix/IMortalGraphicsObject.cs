/*
 * Renderable, disposable graphics object that reports IsAlive and its scene object SObj.
 */
using System;

namespace ZalraLix
{
	public interface IMortalGraphicsObject : SlimEngine.IRenderable, IDisposable, ZalraLix.Graphics.IGraphicsObject
	{
		bool IsAlive { get; }

		SlimEngine.ISceneObject SObj { get; }
	}
}
