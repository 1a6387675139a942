/*
 * A user control that keeps a helicopter camera and lays out labelled angle, distance and height
 * trackbars.
 */
using System.Windows.Forms;
using SlimDX;

namespace ZalraLix.UI.Cam
{
    public partial class FlyAroundCamEditor_unused : UserControl       
    {
        private ZalraLix.Camera_System.HelicopterCamera cam;

        public FlyAroundCamEditor_unused(ZalraLix.Camera_System.HelicopterCamera cam)
        {
            this.cam = cam;

            InitializeComponent();
        }
    }
}
