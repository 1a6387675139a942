/*
 * Value type that bundles the timing, motion and transform state handed to each effect's Update.
 * Height determination is read through the parameter set.
 */
using ZalraLix;
using SlimDX;

internal struct UpdateContext
{
    public IHeightDetermination GetHeightDetermination()
    {
        return this.parameters.GetHeightDetermination();
    }

    public float time;

    public float previousTime;

    public Vector3 position;

    public Vector3 velocity;

    public Matrix worldTransform;

    public ParameterSet parameters;

    public bool isFirstFrame;

    public bool isLastFrame;

    public float deltaTime;
}
