/*
 * Forwards segments to a renderer's SetCamera call, adding a flag fixed at construction, and
 * exposes the renderer's pipeline as the source block.
 */
using SlimDX;

internal sealed class SegmentEmitter {
    #region Fields

    private readonly SceneRenderer2 renderer;

    public readonly bool isEnabled;

    #endregion

    #region Constructors and Destructors

    public SegmentEmitter(SceneRenderer2 renderer, bool enabled) {
        this.renderer = renderer;
        isEnabled = enabled;
    }

    #endregion

    #region Methods

    public SceneBackground GetSourceBlock()
    {
        return renderer.renderPipeline;
    }

    public void AddSegment(Vector3 v, Vector3 velocity, float age)
    {
        // The flag is passed with every call instead of being checked here.
        renderer.SetCamera(v, velocity, age, isEnabled);
    }

    #endregion
}
