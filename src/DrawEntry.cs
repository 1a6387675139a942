using SlimDX;
using SlimEngine;

/// <summary>
/// Something queued in a DepthSortedList: what to draw (Renderable), where it is (Position) and
/// its squared distance from the viewer (DistanceSquared), which SortByDistance fills in.
/// </summary>
internal struct DrawEntry
{
    public float DistanceSquared;
    public Vector3 Position;
    public IRenderable Renderable;

    /// <summary>
    /// A scene object sorts by the translation of its transformation.
    /// </summary>
    public DrawEntry(SceneObject sceneObject)
        : this(sceneObject, sceneObject.Position)
    {
    }

    public DrawEntry(IRenderable renderable, Vector3 position)
    {
        Renderable = renderable;
        Position = position;
        DistanceSquared = 0f;
    }
}
