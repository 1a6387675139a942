using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    /// <summary>
    /// A vertex struct that describes its own layout, both as a fixed-function format and as a
    /// vertex declaration.
    /// </summary>
    public interface IVertexType
    {
        VertexFormat Format { get; }
        VertexElement[] Elements { get; }
    }

    public interface IPositionVertex
    {
        Vector3 Position { get; set; }
    }

    public interface ITexturedVertex
    {
        float Tu { get; set; }
        float Tv { get; set; }
    }

    public interface IDiffuseVertex
    {
        Color4 Diffuse { get; set; }
    }
}
