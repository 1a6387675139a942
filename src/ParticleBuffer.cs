using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;

/// <summary>
/// The smoke particles of one emitter: a unit quad per particle, placed by the particle's
/// billboard transform and tinted with its colour, drawn in one call. The vertices are in world
/// space; the transformation only records the emitter's centre for depth sorting.
/// </summary>
internal sealed class ParticleBuffer : MeshBuffer<PositionDiffuseTextured, ColorTransform>
{
    public ParticleBuffer(ResourcePool pool)
        : base(pool, CreateQuad(), PrimitiveType.TriangleList)
    {
        TransformationEncodedInGeometry = true;
    }

    private static PositionDiffuseTextured[] CreateQuad()
    {
        float[,] corners = new float[,] { { -0.5f, -0.5f, 0f, 1f }, { -0.5f, 0.5f, 0f, 0f }, { 0.5f, 0.5f, 1f, 0f },
            { -0.5f, -0.5f, 0f, 1f }, { 0.5f, 0.5f, 1f, 0f }, { 0.5f, -0.5f, 1f, 1f } };
        PositionDiffuseTextured[] quad = new PositionDiffuseTextured[6];
        for (int i = 0; i < quad.Length; i++)
        {
            quad[i].Position = new Vector3(corners[i, 0], corners[i, 1], 0f);
            quad[i].Tu = corners[i, 2];
            quad[i].Tv = corners[i, 3];
            quad[i].Diffuse = new Color4(1f, 1f, 1f, 1f);
        }
        return quad;
    }

    /// <summary>
    /// Replaces the particles with one quad per transform.
    /// </summary>
    public void Fill(List<ColorTransform> transforms)
    {
        Vector3 center = Vector3.Zero;
        foreach (ColorTransform transform in transforms)
        {
            Matrix m = transform.Transform;
            center += new Vector3(m.M41, m.M42, m.M43);
        }
        if (transforms.Count > 0)
        {
            center /= transforms.Count;
        }
        SetTransformation(Matrix.Translation(center));
        SetInstances(transforms);
    }

    protected override void FillVertexBuffer(IList<ColorTransform> vb, PositionDiffuseTextured[] vertices)
    {
        CopyVertices<ColorTransform, PositionDiffuseTextured>(vb, vertices, primitiveType);
        int block = vertices.Length / vb.Count;
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i].Diffuse = vb[i / block].Tint;
        }
    }
}
