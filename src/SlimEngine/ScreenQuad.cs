using System.Drawing;
using SlimDX;

namespace SlimEngine
{
    /// <summary>
    /// A quad whose vertices are already in clip space (see GeometryFactory.CreateScreenQuad), so
    /// it is drawn with identity world, view and projection.
    /// </summary>
    public class ScreenQuad : SceneObject
    {
        /// <summary>
        /// The render target size the half-pixel offset of the vertices was made for.
        /// </summary>
        public Size Size { get; private set; }

        public ScreenQuad(Geometry<PositionTextured> geometry, Size renderTargetSize)
            : base(geometry, ComplexMaterial.Null, Matrix.Identity, true)
        {
            Size = renderTargetSize;
        }
    }
}
