using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI {
    /// <summary>
    /// Track bar for AdvancedTrackbar. A track bar cannot paint a transparent background, so Init
    /// gives it the colour of the nearest ancestor that has a solid one.
    /// </summary>
    public class VisualStylesTrackbar : TrackBar {
        public void Init() {
            Control solid = Parent;
            while (solid != null && solid.BackColor.A < 255) {
                solid = solid.Parent;
            }
            BackColor = solid != null ? solid.BackColor : SystemColors.Control;
        }
    }
}
