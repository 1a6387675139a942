using System.Windows.Forms;

namespace ZalraLix.UI.Effect_Editing
{
    /// <summary>
    /// Edits an override (how a placed effect differs from the library's) in the generic property
    /// editor.
    /// </summary>
    internal class OverrideEditor : UserControl
    {
        private readonly AnythingEditor editor = new AnythingEditor { Dock = DockStyle.Fill };
        private Override value = Override.None;

        public OverrideEditor()
        {
            Controls.Add(editor);
            editor.ChangeBindingTo(value);
        }

        public void ChangeBindingTo(Override value)
        {
            this.value = value;
            editor.ChangeBindingTo(value);
        }

        public Override GetValue()
        {
            return value;
        }

        /// <summary>
        /// Starts again from an override that changes nothing.
        /// </summary>
        public void ResetValue()
        {
            ChangeBindingTo(Override.None);
        }
    }
}
