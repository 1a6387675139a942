using System.Drawing;

/// <summary>
/// The images of the live playback button, from the program's art (GraphicRes, as ImageResources
/// reads it).
/// </summary>
internal static class ButtonImages
{
    /// <summary>
    /// Shown while the show is stopped.
    /// </summary>
    internal static Image GetPlayImage()
    {
        return (Image)ImageResources.GetResourceManager().GetObject("btn_play", ImageResources.GetResourceCulture());
    }

    /// <summary>
    /// Shown while the show is playing.
    /// </summary>
    internal static Image GetStopImage()
    {
        return (Image)ImageResources.GetResourceManager().GetObject("btn_stop", ImageResources.GetResourceCulture());
    }
}
