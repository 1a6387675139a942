using System;

namespace SlimEngine
{
    /// <summary>
    /// Draws geometry with a shader: Begin, then Draw calls the action once per pass, then End.
    /// </summary>
    public interface IEffectShader
    {
        void Begin(Renderer renderer, IShaderSetup setup);
        void Draw(Renderer renderer, Action<PassInfo> action, IShaderSetup setup);
        void End();
    }

    /// <summary>
    /// Prepares a shader before drawing, e.g. picks its technique and sets parameters.
    /// </summary>
    public interface IShaderSetup
    {
        void Setup(IEffectShader shader);
    }

    /// <summary>
    /// Marks a parameter of a shader.
    /// </summary>
    public interface IShaderParameter
    {
    }

    /// <summary>
    /// Handed to the draw action for each pass of a shader.
    /// </summary>
    public struct PassInfo
    {
    }

    /// <summary>
    /// Marks a set of render states that the Renderer applies together.
    /// </summary>
    public interface State
    {
    }
}
