using ZalraLix.UI;

namespace ZalraLix
{
    /// <summary>
    /// Values are explicit and may be stored with shows, so renumbering or reordering would change
    /// how saved settings read back.
    /// </summary>
    public enum StepperFireMode
    {
        [Ld("Default")]
        Default = 0,
        [Ld("OneCh")]
        One = 1,
        [Ld("MultiCh")]
        Multiple = 2,
    }

    public enum StorageLocation
    {
        Shows = 0,
        Music = 1,
        Images = 2,
        VideoDestination = 3,
        SubShows = 4,
    }

    public enum TimeSearchDirection
    {
        Left = 0,
        Both = 1,
        Right = 2,
    }

    /// <summary>
    /// Members start with a letter because identifiers cannot begin with a digit.
    /// </summary>
    public enum VideoRenderingModeEnum
    {
        q360p = 0,
        q480p = 1,
        q720p = 2,
        q1080p = 3,
        q4k = 4,
    }

    public enum VideoRenderingOutput
    {
        AVI = 0,
        PNG = 1,
        // A command-line render job asks for a video file, or for images when no new video is needed.
        VideoFile = AVI,
        StatFile = PNG,
    }
}
