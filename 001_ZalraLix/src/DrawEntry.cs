using SlimDX;
using SlimEngine;

/// <summary>
/// Something queued in a DepthSortedList: what to draw (suf), where it is (sue) and its squared
/// distance from the viewer (sud), which SortByDistance fills in.
/// </summary>
internal struct DrawEntry
{
    public float sud;
    public Vector3 sue;
    public IRenderable suf;

    /// <summary>
    /// A scene object sorts by the translation of its transformation.
    /// </summary>
    public DrawEntry(SceneObject sceneObject)
        : this(sceneObject, sceneObject.Position)
    {
    }

    public DrawEntry(IRenderable renderable, Vector3 position)
    {
        suf = renderable;
        sue = position;
        sud = 0f;
    }

    public IRenderable Renderable
    {
        get { return suf; }
    }
}
