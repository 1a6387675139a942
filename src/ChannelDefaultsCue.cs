/// <summary>
/// Processing flags that start with borders shown and overlays hidden.
/// </summary>
internal sealed class ChannelDefaultsCue : ProcessingFlags
{
    public ChannelDefaultsCue()
    {
        this.showBorders = true;
        this.showOverlays = false;
    }
}
