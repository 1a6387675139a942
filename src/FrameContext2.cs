using ZalraLix;

/// <summary>
/// Per-frame data for the 3D handles: the terrain, so handles can follow its height.
/// </summary>
internal sealed class FrameContext2
{
    public readonly IHeightDetermination HeightDetermination;

    public FrameContext2(IHeightDetermination heightDetermination)
    {
        this.HeightDetermination = heightDetermination;
    }
}
