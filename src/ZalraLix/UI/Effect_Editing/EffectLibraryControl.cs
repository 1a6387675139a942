using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalraLix.Effects;

namespace ZalraLix.UI.Effect_Editing
{
    /// <summary>
    /// The effects of a library, or a filtered part of them, as a list to pick one from: a click
    /// selects, a double click selects and confirms.
    /// </summary>
    internal class EffectLibraryControl : UserControl
    {
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public event Action EffectSelected;
        public event Action EffectSelectedWithDoubleClick;

        public EffectLibraryControl()
        {
            Controls.Add(list);
            list.SelectedIndexChanged += (sender, e) => EffectSelected.Fire();
            list.DoubleClick += (sender, e) =>
            {
                if (list.SelectedItem != null)
                    EffectSelectedWithDoubleClick.Fire();
            };
        }

        /// <summary>
        /// The selected effect, or null. Setting an effect that the list doesn't show clears the
        /// selection.
        /// </summary>
        public EffectIdentifier SelectedEffect
        {
            get { return (EffectIdentifier)list.SelectedItem; }
            set { list.SelectedItem = value == null ? null : list.Items.Cast<EffectIdentifier>().FirstOrDefault(id => id.Equals(value)); }
        }

        /// <summary>
        /// Shows every effect of the library. The list shows names only, so the thumbnails are not
        /// read.
        /// </summary>
        public void Init(EffectLibrary library, LazyThumbnailCache thumbnails)
        {
            UpdateFilter(library, library.Items, thumbnails);
        }

        /// <summary>
        /// Shows the given effects; the selection is kept when it is still among them.
        /// </summary>
        public void UpdateFilter(EffectLibrary library, IList<FireworkEffect> effects, LazyThumbnailCache thumbnails)
        {
            EffectIdentifier selected = SelectedEffect;
            list.BeginUpdate();
            list.Items.Clear();
            list.Items.AddRange(effects.Select(effect => (object)effect.Identifier).ToArray());
            list.EndUpdate();
            SelectedEffect = selected;
        }
    }
}
