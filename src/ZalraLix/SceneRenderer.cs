/*
 * Wraps one SceneObject given at construction and forwards each Render call to it with the
 * supplied renderer. Dispose releases nothing, including the wrapped object.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;

namespace ZalraLix
{
    sealed class SceneRenderer : IDisposable
    {
        private SlimEngine.SceneObject so;

        public SceneRenderer(SlimEngine.SceneObject so)
        {
            this.so = so;
        }
        public void Render(Renderer Renderer)
        {
            so.Render(Renderer);
        }

        #region IDisposable Members

        public void Dispose()
        {
           
        }

        #endregion
    }
}
