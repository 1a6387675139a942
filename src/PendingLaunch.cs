using ZalraLix;

/// <summary>
/// A firework cue waiting in the scheduler's queue for its effect to be prepared. Clearing
/// IsActive cancels it; the queue then skips it.
/// </summary>
internal sealed class PendingLaunch
{
    private readonly BaseFireworkCue cue;

    public bool IsActive = true;

    public PendingLaunch(BaseFireworkCue cue)
    {
        this.cue = cue;
    }

    public BaseFireworkCue GetCue()
    {
        return cue;
    }
}
