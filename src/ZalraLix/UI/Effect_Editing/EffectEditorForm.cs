using System;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix.Effects;

namespace ZalraLix.UI
{
    /// <summary>
    /// The effect editor window: edits the working copy of a library effect (or a new one) that an
    /// ItemEditor keeps, in an EffectEditor, and previews it in a loop while Play is on. Save goes
    /// through the ItemEditor: a new effect, or one that would overwrite a read-only effect of the
    /// library, is named in the effect name popup first.
    /// </summary>
    public class EffectEditorForm : Form
    {
        private readonly FireworkShow show;
        private readonly EffectSelector effectSelector;
        private readonly bool readOnly;
        private readonly EffectEditor editor;
        private readonly CheckBox playBox;
        private readonly Button saveButton;
        private readonly UserEffectNamePopup namePopup;
        private readonly ItemEditor<FireworkEffect> itemEditor;

        private EffectIdentifier lastOpenedEffect;

        internal EffectEditorForm(FireworkShow show, EffectSelector effectSelector, bool readOnly, Size size)
        {
            this.show = show;
            this.effectSelector = effectSelector;
            this.readOnly = readOnly;

            Text = L.Loc("Effect editor");
            // No size is saved before the window was first resized; it then opens large enough for
            // the tree, the preview and the node editor.
            Size = size.IsEmpty ? new Size(1000, 700) : size;
            ShowInTaskbar = false;

            editor = new EffectEditor { Dock = DockStyle.Fill };
            namePopup = new UserEffectNamePopup(show.GetEffectLibrary());
            itemEditor = new ItemEditor<FireworkEffect>(show.GetEffectLibrary(), L.Loc(ResourceStrings.DecodeString(-412343509)), namePopup, true);
            // Each new working copy (after opening and after saving) is the one the editor shows.
            itemEditor.SubscribeSaved(Edit);

            playBox = new CheckBox { Text = L.Loc("Play"), Checked = true, AutoSize = true };
            saveButton = new Button { Text = L.Loc("Save"), AutoSize = true };
            saveButton.Click += (sender, e) => Save();
            var closeButton = new Button { Text = L.Loc("Close"), AutoSize = true };
            closeButton.Click += (sender, e) => Close();

            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            bar.Controls.Add(playBox);
            bar.Controls.Add(saveButton);
            bar.Controls.Add(closeButton);

            Controls.Add(editor);
            Controls.Add(bar);

            FormClosing += (sender, e) =>
            {
                // Unsaved edits are offered for saving (ItemEditor asks) whenever the user closes it.
                if (e.CloseReason == CloseReason.UserClosing && !readOnly)
                    itemEditor.PromptSaveChanges();
                // Closing only hides the editor, so that it can be opened again; a modal one (a new
                // effect) ends its dialog, which leaves it undisposed and gives the main window back.
                if (e.CloseReason == CloseReason.UserClosing && !Modal)
                {
                    e.Cancel = true;
                    Hide();
                }
            };
            // Mono's ShowDialog disables every open form, this one too once an earlier Show() has
            // left it open, so a modal editor is enabled again as it is shown.
            VisibleChanged += (sender, e) =>
            {
                if (Visible && Modal)
                    Enabled = true;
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
        /// Starts a new effect, a default shell, and saves it under the author and name the popup
        /// asks for. False when the user cancels.
        /// </summary>
        public bool PrepareNewEffect()
        {
            itemEditor.SetItem(FireworkEffect.NewDefaultShell());
            namePopup.DialogResult = DialogResult.None;
            itemEditor.SaveItem(false);
            if (namePopup.DialogResult != DialogResult.OK)
                return false;
            lastOpenedEffect = itemEditor.GetWorkingItem().Identifier;
            return true;
        }

        /// <summary>
        /// Opens a copy of the library's effect; false when the library does not have it.
        /// </summary>
        public bool LoadEffect(EffectIdentifier id)
        {
            FireworkEffect effect = show.GetEffectLibrary().Find(id);
            if (effect == null)
                return false;
            lastOpenedEffect = effect.Identifier;
            itemEditor.SetItem(effect);
            return true;
        }

        private void Edit(FireworkEffect effect)
        {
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
        /// Saves the edited effect to the library. One that would overwrite a read-only effect is
        /// saved as a new user effect, under a name the popup asks for.
        /// </summary>
        private void Save()
        {
            FireworkEffect effect = itemEditor.GetWorkingItem();
            if (effect == null || readOnly)
                return;
            FireworkEffect stored = show.GetEffectLibrary().Find(effect.Identifier);
            if (stored != null && stored.ReadOnly)
            {
                effect.FileName = string.Empty;
                effect.BaseID.Name = string.Empty;
            }
            effect.UpdateParameters();
            itemEditor.SaveItem(false);
            if (itemEditor.GetWorkingItem().BaseID.IsValid)
                lastOpenedEffect = itemEditor.GetWorkingItem().Identifier;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                itemEditor.Dispose();
            base.Dispose(disposing);
        }
    }
}
