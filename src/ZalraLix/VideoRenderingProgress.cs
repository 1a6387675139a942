/*
 * Holds the progress of a video render as a completion percentage and the current frame number.
 * Both are set by the constructor and stay writable afterwards, with no range checks.
 */
namespace ZalraLix
{
    /// <summary>
    /// Status of a video rendering operation
    /// </summary>
    public class VideoRenderingProgress
    {
        float percentage;
        int framenr;

        public VideoRenderingProgress(float percent, int framenr)
        {
            Percentage = percent;
            FrameNr = framenr;
        }

        public float Percentage
        {
            get { return percentage; }
            set { percentage = value; }
        }

        public int FrameNr
        {
            get { return framenr; }
            set { framenr = value; }
        }

    }
}
