/*
 * Vertex layout for CPU-updated particles: a position and a point size in one stream, described to
 * Direct3D 9 through Elements.
 */
using SlimEngine;
using SlimDX;
using SlimDX.Direct3D9;

namespace ZalraLix.Graphics
{
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct CPUParticleVertex : IVertexType
    {
        public Vector3 Position;
        public float Size;

        /// <summary>
        /// Offsets follow field order: three floats take 12 bytes, so Size sits at offset 12.
        /// </summary>
        public static readonly VertexElement[] elements = {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.PointSize, 0),
            VertexElement.VertexDeclarationEnd //this stream ends with a standard D3DDECL_END() - marker
        };

        public VertexFormat Format { get { return VertexFormat.Position; } }

        public VertexElement[] Elements { get { return CPUParticleVertex.elements; } }
    }
}
