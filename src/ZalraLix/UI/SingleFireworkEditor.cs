using System.Windows.Forms;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.UI
{
    /// <summary>
    /// The properties of one firework cue that the cue pane edits (context "cue_editor"), in the
    /// generic property editor.
    /// </summary>
    internal class SingleFireworkEditor : UserControl
    {
        private readonly AnythingEditor editor = new AnythingEditor { Dock = DockStyle.Fill };

        public SingleFireworkEditor()
        {
            Controls.Add(editor);
        }

        public void ChangeBindingTo(FireworkCue cue)
        {
            editor.ChangeBindingTo(cue, "cue_editor");
        }
    }
}
