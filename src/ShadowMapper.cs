using System;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;
using ZalraLix;

/// <summary>
/// The ground the scene stands on: a large textured square in GroundPlane, drawn with the light
/// effect so the lights and the object shadows fall on it, and the height of the ground for
/// anything placed on it.
/// </summary>
internal sealed class ShadowMapper : IHeightDetermination, IDisposable
{
    /// <summary>
    /// Half the width of the ground square, and how often its texture repeats across it.
    /// </summary>
    private const float HalfSize = 3000f;
    private const float TextureRepeats = 60f;

    private SceneObject ground;
    private Plane groundPlane = new Plane(0f, 1f, 0f, 0f);

    public ShadowMapper(SceneRenderer2 sceneRenderer, MultiLightEffect lightEffect)
    {
        PositionTextured[] vertices = new PositionTextured[]
        {
            new PositionTextured(-HalfSize, 0f, -HalfSize, 0f, TextureRepeats),
            new PositionTextured(-HalfSize, 0f, HalfSize, 0f, 0f),
            new PositionTextured(HalfSize, 0f, HalfSize, TextureRepeats, 0f),
            new PositionTextured(-HalfSize, 0f, -HalfSize, 0f, TextureRepeats),
            new PositionTextured(HalfSize, 0f, HalfSize, TextureRepeats, 0f),
            new PositionTextured(HalfSize, 0f, -HalfSize, TextureRepeats, TextureRepeats)
        };
        ground = new SceneObject(sceneRenderer.Pool.CreateGeometry(vertices, Usage.WriteOnly, PrimitiveType.TriangleList));
        ground.Effect = lightEffect;
        UpdateTransformation();
    }

    /// <summary>
    /// The plane of the ground; shadows are flattened onto it.
    /// </summary>
    public Plane GroundPlane
    {
        get { return groundPlane; }
        set
        {
            groundPlane = value;
            UpdateTransformation();
        }
    }

    /// <summary>
    /// The square is turned from the horizontal into the plane and moved onto it under the origin.
    /// </summary>
    private void UpdateTransformation()
    {
        Vector3 normal = groundPlane.Normal;
        if (normal.LengthSquared() == 0f)
        {
            normal = new Vector3(0f, 1f, 0f);
        }
        normal.Normalize();
        Vector3 up = new Vector3(0f, 1f, 0f);
        Vector3 axis = Vector3.Cross(up, normal);
        float angle = (float)Math.Acos(Math.Max(-1f, Math.Min(1f, Vector3.Dot(up, normal))));
        Matrix rotation = Matrix.Identity;
        if (axis.LengthSquared() > 1e-12f)
        {
            axis.Normalize();
            rotation = Matrix.RotationAxis(axis, angle);
        }
        ground.SetTransformation(rotation * Matrix.Translation(0f, GetHeight(0f, 0f), 0f));
    }

    /// <summary>
    /// The height of the ground plane above (x, z); 0 for a vertical plane.
    /// </summary>
    public float GetHeight(float x, float z)
    {
        Vector3 n = groundPlane.Normal;
        if (Math.Abs(n.Y) < 1e-6f)
        {
            return 0f;
        }
        return -(groundPlane.D + n.X * x + n.Z * z) / n.Y;
    }

    public void Render(Renderer renderer)
    {
        ground.Render(renderer);
    }

    public void Dispose()
    {
        if (ground != null)
        {
            ((IDisposable)ground.Child).Dispose();
        }
        ground = null;
    }
}
