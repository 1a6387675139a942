using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;

/// <summary>
/// What the editor view draws over the scene when the grid is on: a ground grid of 10 m squares
/// (every tenth line stronger) around the launch area, the coordinate axes when the view asks for
/// them, and steady work lights above the site so the ground stays visible between bursts.
/// </summary>
internal sealed class OverlayRenderer : IDisposable
{
    private const float GridHalfSize = 500f;
    private const float GridSpacing = 10f;
    private const float AxisLength = 50f;

    private SceneObject grid;
    private SceneObject axes;
    private readonly List<CueItem> lights = new List<CueItem>();

    public OverlayRenderer(Control renderControl, ResourcePool pool, Renderer renderer, GeometryFactory factory)
    {
        AlphaBlendState blend = new AlphaBlendState(true, Blend.SourceAlpha, Blend.InverseSourceAlpha);
        ComplexMaterial material = new ComplexMaterial(null, blend);

        List<PositionDiffuseVertex> lines = new List<PositionDiffuseVertex>();
        Color4 faint = new Color4(0.25f, 0.6f, 0.6f, 0.6f);
        Color4 strong = new Color4(0.5f, 0.8f, 0.8f, 0.8f);
        int count = (int)(GridHalfSize / GridSpacing);
        for (int i = -count; i <= count; i++)
        {
            float at = i * GridSpacing;
            Color4 color = i % 10 == 0 ? strong : faint;
            lines.Add(new PositionDiffuseVertex(at, 0f, -GridHalfSize, color));
            lines.Add(new PositionDiffuseVertex(at, 0f, GridHalfSize, color));
            lines.Add(new PositionDiffuseVertex(-GridHalfSize, 0f, at, color));
            lines.Add(new PositionDiffuseVertex(GridHalfSize, 0f, at, color));
        }
        grid = new SceneObject(pool.CreateGeometry(lines.ToArray(), Usage.WriteOnly, PrimitiveType.LineList), material);

        PositionDiffuseVertex[] axisLines = new PositionDiffuseVertex[]
        {
            new PositionDiffuseVertex(0f, 0f, 0f, new Color4(1f, 1f, 0f, 0f)),
            new PositionDiffuseVertex(AxisLength, 0f, 0f, new Color4(1f, 1f, 0f, 0f)),
            new PositionDiffuseVertex(0f, 0f, 0f, new Color4(1f, 0f, 1f, 0f)),
            new PositionDiffuseVertex(0f, AxisLength, 0f, new Color4(1f, 0f, 1f, 0f)),
            new PositionDiffuseVertex(0f, 0f, 0f, new Color4(1f, 0f, 0f, 1f)),
            new PositionDiffuseVertex(0f, 0f, AxisLength, new Color4(1f, 0f, 0f, 1f))
        };
        axes = new SceneObject(pool.CreateGeometry(axisLines, Usage.WriteOnly, PrimitiveType.LineList), material);

        // Four lights 60 m up around the site, on for as long as the overlay is.
        Color4 white = new Color4(1f, 1f, 1f, 1f);
        foreach (Vector2 corner in new Vector2[] { new Vector2(-150f, -150f), new Vector2(150f, -150f), new Vector2(150f, 150f), new Vector2(-150f, 150f) })
        {
            lights.Add(new CueItem(new Vector3(corner.X, 60f, corner.Y), white, 1f, float.MaxValue, 0f, 0f, float.MaxValue, 0f, 300f));
        }
    }

    /// <summary>
    /// The work lights.
    /// </summary>
    public IList<CueItem> GetLights()
    {
        return lights;
    }

    /// <summary>
    /// Draws the grid, tested against the scene's depth but not writing it, and the axes when the
    /// view shows the coordinate system.
    /// </summary>
    public void Render(ViewSettings viewSettings, Renderer renderer)
    {
        grid.DepthBuffer = DepthBufferState.Read;
        grid.Render(renderer);
        if (viewSettings.ShowCoordSystem)
        {
            axes.Render(renderer);
        }
    }

    public void Dispose()
    {
        foreach (SceneObject sceneObject in new SceneObject[] { grid, axes })
        {
            if (sceneObject != null)
            {
                ((IDisposable)sceneObject.Child).Dispose();
            }
        }
        grid = null;
        axes = null;
    }
}
