/*
 * An IEffectShader that applies no effect: Begin and End do nothing, and Draw runs the render
 * callback once with a new PassInfo.
 */
using System;

namespace SlimEngine
{
    class NullShader : IEffectShader
    {
        public void Begin(Renderer renderer, IShaderSetup setup)
        {

        }

        public void Draw(Renderer renderer, Action<PassInfo> render, IShaderSetup setup)
        {
            render(new PassInfo(){});
        }

        public void End()
        {

        }


    }
}
