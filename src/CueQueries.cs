using ZalraLix;

/// <summary>
/// Questions about a cue that the editor commands ask.
/// </summary>
internal static class CueQueries
{
    /// <summary>
    /// A cue is active while the playback performs it.
    /// </summary>
    public static bool IsActive(Cue cue)
    {
        return cue != null && cue.IsPerforming;
    }
}
