/*
 * A modal dialog for choosing an effect from a library, with a tag filter and an override editor.
 * The constructor fills the tag filter and the effect list, and RebuildList refreshes the list
 * whenever the filter changes. One public ShowDialog loads a cue's model and override into the
 * controls and writes the choice back to the cue on OK. The other starts empty and leaves the
 * result in SelectedEffect and SelectedOverride. The OK button, a double click, and a single click
 * when the user setting allows it all go through okButton_Click, which refuses to close until an
 * effect is selected.
 */
using System;
using System.Windows.Forms;
using ZalraLix.Effects;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.UI.Effect_Editing
{
    /// <summary>
    /// A Dialog that shows an EffectLibraryControl and a Filter.
    /// </summary>
    internal partial class EffectLibraryPopup : Form
    {
        EffectLibrary library;
        LazyThumbnailCache tnCache;

        /// <summary>
        /// Returns the selected effect in this library.
        /// </summary>
        public EffectIdentifier SelectedEffect
        {
            get { return effectLibraryControl1.SelectedEffect; }
        }

        /// <summary>
        /// Returns the overrides set in the overrideEditor if one was selected.
        /// Use ShowDialog with showOverrideControls for detecting overrides, otherwise this will always return null.
        /// </summary>
        public Override SelectedOverride { get; set; }

        /// <summary>
        /// Creates a new dialog with the specified elements.
        /// </summary>
        /// <param name="lib"></param>
        /// <param name="tnCache"></param>
        public EffectLibraryPopup(EffectLibrary lib, LazyThumbnailCache tnCache)
        {
            library = lib;
            this.tnCache = tnCache;

            InitializeComponent();

            // This and the following calls use controls created by InitializeComponent, so they
            // must come after it.
            tagFilterEditor1.Init(lib.GetAllTags());

            effectLibraryControl1.EffectSelected += new Action(effect_select);
            RebuildList();

            tagFilterEditor1.FilterChanged += new Action(tagFilterEditor1_FilterChanged);
        }

        private void RebuildList()
        {
            // When the filter editor is visible, only the items it passes are shown; otherwise the
            // whole library is loaded.
            if (tagFilterEditor1.Visible)
            {
                effectLibraryControl1.UpdateFilter(library, tagFilterEditor1.Filter(library.Items), tnCache);
            }
            else
            {
                effectLibraryControl1.Init(library, tnCache);
            }
        }

        private void effect_select()
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }
        private void Init(ICueWithFirework cue)
        {
            if (cue == null)
            {
                overrideEditor1.ResetValue();
                return;
            }

            overrideEditor1.Visible = true;
            if (cue.Ovr == null)
            {
                // A cue without an override gets Override.None stored on it, so the editor always
                // has a value to bind to.
                cue.Ovr = Override.None;
            }

            overrideEditor1.ChangeBindingTo(SerializeHelper.Clone(cue.Ovr));

            // processEvents is cleared while the selection is set from code, so the EffectSelected
            // handler does not treat it as a user click and accept the dialog.
            processEvents = false;
            effectLibraryControl1.SelectedEffect = cue.Model;
            processEvents = true;
        }


        public DialogResult ShowDialog(string titleText, ICueWithFirework cue)
        {
            if (cue == null)
            {
                throw new ArgumentException("EffectLibraryPopup opened with null cue.");
            }
            Init(cue);
            tagFilterEditor1.Reset();

            DialogResult ret = this.ShowDialog(titleText);

            if (ret == DialogResult.OK)
            {
                if (effectLibraryControl1.SelectedEffect != null)
                {
                    // A null selection leaves the cue's model unchanged, while on OK the override
                    // is always replaced with the editor's value.
                    cue.Model = effectLibraryControl1.SelectedEffect; 
                }                
                cue.Ovr = overrideEditor1.GetValue();
            }

            return ret;
        }

        public DialogResult ShowDialog(string titleText, bool showOverrideControls, bool showFilters)
        {
            this.Text = titleText;

            Init(null);
            overrideEditor1.ResetValue();
            overrideEditor1.Visible = showOverrideControls;

            return ShowDialog(titleText);
        }


        /// <summary>
        /// Set to false just before the dialog is shown and back to true by VisibleChanged, so
        /// single-click acceptance only applies while the form is visible.
        /// </summary>
        bool allowSingleClick = true;

        private DialogResult ShowDialog(string text)
        {
            allowSingleClick = false;
            this.Text = text;
            return ShowDialog();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void EffectLibraryPopup_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                allowSingleClick = true;
            }
        }

        private void effectLibraryControl1_Load(object sender, EventArgs e)
        {

        }

        private void EffectLibraryPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape acts like Cancel; the form's KeyPreview lets it see the key before the
                // child controls do.
                button2_Click(sender, EventArgs.Empty);
            }

        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (effectLibraryControl1.SelectedEffect == null)
            {
                Dialogs.ShowInformation("Please select an effect.", "Effect Library");
            }
            else
            {
                // An override is reported only when the editor is shown and its value changes
                // something; otherwise SelectedOverride becomes null.
                if (overrideEditor1.Visible && overrideEditor1.GetValue().DoesNotChangeAnything == false)
                {
                    this.SelectedOverride = overrideEditor1.GetValue();
                }
                else
                {
                    this.SelectedOverride = null;
                }
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        bool processEvents = true;

        private void effectLibraryControl1_EffectSelected()
        {
            if (allowSingleClick && processEvents)
            {
                // A single selection accepts the dialog only when both flags allow it and the user
                // has turned on EffectLibrarySingleClick.
                if (GlobalSettings.CurrentUserSettings.EffectLibrarySingleClick)
                {
                    okButton_Click(this, EventArgs.Empty);
                }
            }
        }

        private void effectLibraryControl1_MouseEnter(object sender, EventArgs e)
        {
            effectLibraryControl1.Focus();
        }

        void tagFilterEditor1_FilterChanged()
        {
            RebuildList();
        }

        void effectLibraryControl1_EffectSelectedWithDoubleClick()
        {
            okButton_Click(this, EventArgs.Empty);
        }
    }

}
