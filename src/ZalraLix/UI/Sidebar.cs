/*
 * Hosts the camera, fronts and cue property editors as tabs and routes choreography and cue
 * selection events to them. An opened choreography goes to the camera and fronts editors and is
 * kept for later cue binding.
 */
using System.Windows.Forms;
using ZalraLix.UI.Cam;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.UI {
    internal partial class Sidebar : UserControl {
        Choreography currentChoreo;
        public Sidebar() {
            InitializeComponent();
            OpenCameraMoveEditor(null);

        }

        public void choreographyControl1_ChoreographyOpened(Choreography obj) {
            currentChoreo = obj;
            camEditor.Choreography = obj;
            FrontsEditor.OnChoreographyChanged(obj);
        }
        /// <summary>
        /// Any cue that isn't a CameraMove clears the camera editor by opening null; the cue tab is
        /// shown only when the cue editor accepts the cue.
        /// </summary>
        public void Choreography_SelectedCueChanged(ZalraLix.Cue selectedCue) {
            if (selectedCue is CameraMove) {
                OpenCameraMoveEditor(selectedCue as CameraMove);
            } else OpenCameraMoveEditor(null);
            
            if(CueEditor.CanEdit(selectedCue)){
                ShowCueEditor();
            }
        }

        private void OpenFrontEditor(Front front) {
            FrontsEditor.SelectedFront = front;
            tabControl.SelectedTab = frontTabPage;
        }
        internal void OpenCameraMoveEditor(CameraMove selectedCue) {
            camEditor.OpenCameraMove(selectedCue);
        }

        internal void ShowCueEditor() {
            tabControl.SelectedTab = editCueTab;
        }
        /// <summary>
        /// Binds the cue together with the choreography from the last opened event, which stays
        /// null until one has been opened, and retitles the tab from the editor.
        /// </summary>
        internal void OpenCueEditorTab(ZalraLix.Cue cue) {
            CueEditor.ChangeBindingTo(cue,currentChoreo);
            editCueTab.Text = CueEditor.TitleText; 
        }
    }

}
