/// <summary>
/// Image button for live playback; it behaves as ButtonControl.
/// </summary>
class BtnLive : ButtonControl
{
    public BtnLive(string tooltip)
        : base(tooltip)
    {
    }
}
