using System;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix.Effects;

namespace ZalraLix.UI
{
    /// <summary>
    /// The effect editor window: edits a copy of a library effect (or a new one) in an
    /// EffectEditor, previews it in a loop while Play is on, and saves it back to the library.
    /// Effects of the preset library, or all effects when the editor is read-only, are saved as
    /// new user effects.
    /// </summary>
    public class EffectEditorForm : Form
    {
        private readonly FireworkShow show;
        private readonly EffectSelector effectSelector;
        private readonly bool readOnly;
        private readonly EffectEditor editor;
        private readonly TextBox nameBox;
        private readonly TextBox authorBox;
        private readonly CheckBox playBox;
        private readonly Button saveButton;

        private FireworkEffect original;
        private EffectIdentifier lastOpenedEffect;

        internal EffectEditorForm(FireworkShow show, EffectSelector effectSelector, bool readOnly, Size size)
        {
            this.show = show;
            this.effectSelector = effectSelector;
            this.readOnly = readOnly;

            Text = L.Loc("Effect editor");
            Size = size;
            ShowInTaskbar = false;

            editor = new EffectEditor { Dock = DockStyle.Fill };

            nameBox = new TextBox { Width = 200 };
            authorBox = new TextBox { Width = 150 };
            playBox = new CheckBox { Text = L.Loc("Play"), Checked = true, AutoSize = true };
            saveButton = new Button { Text = L.Loc("Save"), AutoSize = true };
            saveButton.Click += (sender, e) => Save();
            var closeButton = new Button { Text = L.Loc("Close"), AutoSize = true };
            closeButton.Click += (sender, e) => Hide();

            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            bar.Controls.Add(new Label { Text = L.Loc("Name"), AutoSize = true });
            bar.Controls.Add(nameBox);
            bar.Controls.Add(new Label { Text = L.Loc("Author"), AutoSize = true });
            bar.Controls.Add(authorBox);
            bar.Controls.Add(playBox);
            bar.Controls.Add(saveButton);
            bar.Controls.Add(closeButton);

            Controls.Add(editor);
            Controls.Add(bar);

            FormClosing += (sender, e) =>
            {
                // Closing only hides the editor, so that it can be opened again.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Hide();
                }
            };
        }

        /// <summary>
        /// The editing control, whose cue markers the preview draws.
        /// </summary>
        public EffectEditor PreviewControl
        {
            get { return editor; }
        }

        /// <summary>
        /// The control the preview is drawn into.
        /// </summary>
        public RenderingControl GetRenderView()
        {
            return editor.RenderView;
        }

        /// <summary>
        /// The effect opened or saved last; null when none.
        /// </summary>
        public EffectIdentifier GetLastOpenedEffect()
        {
            return lastOpenedEffect;
        }

        /// <summary>
        /// Asks for the name of a new effect and starts it as a default shell. False when the user
        /// cancels.
        /// </summary>
        public bool PrepareNewEffect()
        {
            FireworkEffectLibrary library = show.GetEffectLibrary();
            using (var popup = new UserEffectNamePopup(library))
            {
                if (popup.ShowDialog(L.Loc("New effect"), string.Empty, false) != DialogResult.OK || popup.ID == null)
                    return false;
                FireworkEffect effect = FireworkEffect.NewDefaultShell();
                effect.Identifier = new EffectIdentifier(popup.ID.Name, popup.ID.Author);
                original = null;
                Edit(effect);
                return true;
            }
        }

        /// <summary>
        /// Opens a copy of the library's effect; false when the library does not have it.
        /// </summary>
        public bool LoadEffect(EffectIdentifier id)
        {
            FireworkEffect effect = show.GetEffectLibrary().Find(id);
            if (effect == null)
                return false;
            original = effect;
            FireworkEffect copy = SerializeHelper.CloneWithFilename(effect);
            copy.ReadOnly = effect.ReadOnly;
            lastOpenedEffect = effect.Identifier;
            Edit(copy);
            return true;
        }

        private void Edit(FireworkEffect effect)
        {
            nameBox.Text = effect.Name;
            authorBox.Text = effect.Author;
            nameBox.ReadOnly = authorBox.ReadOnly = readOnly;
            saveButton.Enabled = !readOnly;
            editor.SetEffect(effect, readOnly, effectSelector, show.GetEffectLibrary());
        }

        /// <summary>
        /// Called every frame while the editor is shown: with Play on, the edited effect is fired
        /// again as soon as the previous shot has ended.
        /// </summary>
        public void UpdateFrame()
        {
            FireworkEffect effect = editor.Effect;
            if (!Visible || !playBox.Checked || effect == null || effect.IsEmpty)
                return;
            if (show.GetEffectCount() == 0)
            {
                effect.UpdateParameters();
                show.LoadEffect(effect, new Mortar());
            }
        }

        /// <summary>
        /// Saves the edited effect. An effect under a new name, a new effect or a copy of a
        /// read-only one gets a new file in the user library; otherwise its file is overwritten.
        /// </summary>
        private void Save()
        {
            FireworkEffect effect = editor.Effect;
            if (effect == null || readOnly)
                return;
            FireworkEffectLibrary library = show.GetEffectLibrary();
            var id = new EffectIdentifier(nameBox.Text.Trim(), authorBox.Text.Trim());
            if (id.Name.Length == 0)
                return;

            bool renamed = original == null || !original.Identifier.Equals(id);
            bool newFile = renamed || effect.ReadOnly;
            effect.Identifier = id;
            effect.ReadOnly = false;
            effect.UpdateParameters();
            library.SaveDefault(SerializeHelper.CloneWithFilename(effect), newFile);
            original = library.Find(id);
            lastOpenedEffect = id;
        }
    }
}
