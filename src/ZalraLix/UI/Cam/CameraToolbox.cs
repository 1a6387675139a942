/*
 * Lets the user choose between the Choreography's static camera and its camera moves, keeping the
 * two radio buttons, choreography.ActiveCam and the editor panel in step. The Choreography setter
 * wires item events, so adding or removing a camera move enables or disables the Moving option.
 * When the code itself checks a radio button it clears fireRadioEvents first, so the handlers only
 * write ActiveCam and return without rebuilding the panel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZalraLix.UI.Cam
{
    public partial class CameraToolbox : UserControl
    {
        public CameraToolbox()
        {
            InitializeComponent();
        }

        Choreography choreography;
        public Choreography Choreography
        {
            get { return choreography; }
            set
            {
                // A null value is ignored and the current choreography stays bound.
                if (value != null)
                {
                    if (choreography != null)
                    {
                        choreography.ItemRemoved -= choreography_ItemRemoved;
                        choreography.ItemAdded -= choreography_ItemAdded;
                    }
                    choreography = value;
                    choreography.ItemAdded += choreography_ItemAdded;
                    choreography.ItemRemoved += choreography_ItemRemoved;

                    fireRadioEvents = false;
                    if (choreography.ActiveCam == Choreography.ActiveCamEnum.Static)
                        staticRB.Checked = true;
                    else
                        moveRB.Checked = true;
                    fireRadioEvents = true;

                    // UpdateMovingCamera runs last, so a choreography set to Moving with no camera
                    // moves falls back to Static through the staticRB handler.
                    UpdateControls();
                    UpdateMovingCamera();
                }
            }
        }

        void choreography_ItemRemoved(Cue obj)
        {
            if (obj is CameraMoveBase)
            {
                UpdateMovingCamera();
            }
        }

        void choreography_ItemAdded(Cue obj)
        {
            if (obj is CameraMoveBase)
            {
                UpdateMovingCamera();
            }
        }

        private void UpdateMovingCamera()
        {
            List<CameraMoveBase> cameraMoves = new List<CameraMoveBase>();
            choreography.GetAllElements<CameraMoveBase>(cameraMoves);
            moveRB.Enabled = cameraMoves.Count > 0;
            // Checking staticRB here raises its handler with events enabled, which sets ActiveCam
            // to Static and rebuilds the panel.
            if (moveRB.Checked && cameraMoves.Count == 0)
                staticRB.Checked = true;
        }

        void UpdateControls()
        {
            
            editPanel.Controls.Clear();
            // Moving mode leaves the panel empty and only ticks moveRB. If moveRB was not already
            // ticked, the moving handler runs with events enabled.
            if (choreography.ActiveCam == Choreography.ActiveCamEnum.Moving)
            {
                    // Moving cam selected
                    moveRB.Checked = true;
                    return;
            }
            else
            {
                var editor = new SingleCamEditor();
                // Binds a single-camera editor to the choreography's StaticCamera property and
                // shows it framed in a group box.
                editor.ChangeBindingTo(choreography, "StaticCamera");
                AddEditorGroupbox("Static Camera", editor);
                fireRadioEvents = false;
                staticRB.Checked = true;
                fireRadioEvents = true;
            }

        }

        CameraMove openedCameraMove;
        void OpenCameraMove(CameraMove value, bool updateWhenNotChanged)
        {
            // updateWhenNotChanged forces a rebuild for the same move, and a non-null move also
            // switches ActiveCam to Moving.
            if (value != openedCameraMove || updateWhenNotChanged)
            {
                if (value != null) choreography.ActiveCam = Choreography.ActiveCamEnum.Moving;
                editPanel.Controls.Clear();
                openedCameraMove = value;

                UpdateControls();


            }
        }

        public void OpenCameraMove(CameraMove value)
        {
            OpenCameraMove(value, false);
        }


        private void staticRB_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on unchecking too, so only the newly checked button acts.
            // ActiveCam is written even when fireRadioEvents is false.
            if (staticRB.Checked)
            {
                choreography.ActiveCam = Choreography.ActiveCamEnum.Static;
                if (!fireRadioEvents) return;
                UpdateControls();
            }
        }

        bool fireRadioEvents = true;
        private void movingRB_CheckedChanged(object sender, EventArgs e)
        {
            if (moveRB.Checked)
            {
                choreography.ActiveCam = Choreography.ActiveCamEnum.Moving;
                if (!fireRadioEvents) return;
                // This counts CameraMove children, while UpdateMovingCamera counts CameraMoveBase
                // elements. With none, the user is told, and staticRB is checked, whose handler
                // restores Static mode.
                if (choreography.GetChildrenByType<CameraMove>().Count == 0)
                {
                    Dialogs.ShowInfo("No camera move found. Please insert a Camera Move into your show.");
                    fireRadioEvents = true;
                    staticRB.Checked = true;
                    return;
                }
                editPanel.Controls.Clear();
                OpenCameraMove(openedCameraMove, true);
            }
        }

        #region Editors

        private Control AddEditorGroupbox(string title, Control control)
        {
            GroupBox box = new GroupBox();
            box.Width = editPanel.ClientRectangle.Width;
            box.Left = 0;
            box.Height = control.Height;
            box.Dock = DockStyle.Fill;

            control.Width = box.ClientRectangle.Width;
            control.Dock = DockStyle.Fill;

            box.Text = title;
            box.Controls.Add(control);
            editPanel.Controls.Add(box);

            return box;
        }

        private void flowLayoutPanel_Layout(object sender, LayoutEventArgs e)
        {
            
        }

        #endregion
    }
}
