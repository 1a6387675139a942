using System.Windows.Forms;

namespace ZalraLix.UI
{
    /// <summary>
    /// Upright trackbar for the timeline zoom in pixels per second, from 1 to 100 until
    /// SetMaximum lowers or raises the top.
    /// </summary>
    public class ZoomTrackbar : TrackBar
    {
        public ZoomTrackbar()
        {
            Orientation = Orientation.Vertical;
            TickStyle = TickStyle.None;
            AutoSize = false;
            Minimum = 1;
            Maximum = 100;
        }

        /// <summary>
        /// A value above the new maximum is lowered to it; a maximum below Minimum is raised to
        /// Minimum.
        /// </summary>
        public void SetMaximum(int maximum)
        {
            if (maximum < Minimum)
                maximum = Minimum;
            if (Value > maximum)
                Value = maximum;
            Maximum = maximum;
        }
    }
}
