/// <summary>
/// Lets a job run on one frame out of X: ShouldDo is true on every X-th call.
/// </summary>
internal sealed class EveryXFramesEvent
{
    private readonly int interval;
    private int counter;

    public EveryXFramesEvent(int interval)
    {
        // An interval below one would never fire, so it is treated as every frame.
        this.interval = interval < 1 ? 1 : interval;
    }

    /// <summary>
    /// With an interval of 100, calls 100, 200, ... return true.
    /// </summary>
    public bool ShouldDo()
    {
        counter++;
        if (counter >= interval)
        {
            counter = 0;
            return true;
        }
        return false;
    }
}
