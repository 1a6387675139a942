/*
 * Hosts a menu strip, built with its nested items and resource text by InitializeComponent, in a
 * user control.
 */
using System;
using System.Windows.Forms;

namespace ZalraLix.UI
{
    public partial class MainMenuDummyContainer_DONOTUSE : UserControl
    {
        public MainMenuDummyContainer_DONOTUSE()
        {
            // Menu item fields stay null until this call creates them.
            InitializeComponent();
        }

        private void alignToMusicNowToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }
    }
}
