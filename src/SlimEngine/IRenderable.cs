using System;

namespace SlimEngine
{
    /// <summary>
    /// Anything that can draw itself through a renderer.
    /// </summary>
    public interface IRenderable
    {
        void Render(Renderer renderer);
    }

    public interface IRenderAndDisposable : IRenderable, IDisposable
    {
    }

    /// <summary>
    /// Marks an object that is placed in the scene, such as a SceneObject.
    /// </summary>
    public interface ISceneObject
    {
    }

    /// <summary>
    /// Vertex data that can be bound to the device for drawing.
    /// </summary>
    public interface IGeometry
    {
        /// <summary>
        /// Binds the vertex stream and its format, so that a draw call can follow.
        /// </summary>
        void SetupForDrawing(Renderer renderer);
    }
}
