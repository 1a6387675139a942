using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalraLix.Effects;

namespace ZalraLix.UI.Effect_Editing
{
    /// <summary>
    /// A table of effects with a check box each: name, author and one column per metadata key the
    /// user wants to see.
    /// </summary>
    internal class FireworkDatabaseEditor : UserControl
    {
        private readonly ListView table;

        public FireworkDatabaseEditor()
        {
            table = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                CheckBoxes = true,
                FullRowSelect = true,
            };
            Controls.Add(table);
        }

        /// <summary>
        /// Shows the effects, with the metadata pieces named in the preferences as columns.
        /// </summary>
        public void FillItems(IList<FireworkEffect> effects, MetadataPreferences preferences)
        {
            table.BeginUpdate();
            table.Items.Clear();
            table.Columns.Clear();
            table.Columns.Add(L.Loc("Name"), 200);
            table.Columns.Add(L.Loc("Author"), 120);
            var keys = new List<string>();
            if (preferences != null)
            {
                foreach (string key in preferences.Pieces.Keys)
                {
                    if (string.IsNullOrEmpty(key))
                        continue;
                    keys.Add(key);
                    table.Columns.Add(key, 100);
                }
            }

            foreach (FireworkEffect effect in effects)
            {
                var item = new ListViewItem(effect.Name) { Tag = effect };
                item.SubItems.Add(effect.Author);
                foreach (string key in keys)
                    item.SubItems.Add(effect.Metadata != null ? effect.Metadata.GetText(key) : string.Empty);
                table.Items.Add(item);
            }
            table.EndUpdate();
        }

        /// <summary>
        /// The ticked effects, in the order of the table.
        /// </summary>
        public IList<FireworkEffect> GetCheckedEffects()
        {
            var result = new List<FireworkEffect>();
            foreach (ListViewItem item in table.CheckedItems)
                result.Add((FireworkEffect)item.Tag);
            return result;
        }

        /// <summary>
        /// Saves a copy of each ticked effect in the user library, named like the original with the
        /// first free number appended, e.g. "Peony (2)".
        /// </summary>
        public void CopyControl(FireworkEffectLibrary library)
        {
            foreach (FireworkEffect effect in GetCheckedEffects())
            {
                FireworkEffect copy = SerializeHelper.Clone(effect);
                EffectIdentifier id;
                int number = 2;
                do
                {
                    id = new EffectIdentifier(effect.Name + " (" + number + ")", effect.Author);
                    number++;
                }
                while (library.IDExists(id));
                copy.Identifier = id;
                copy.ReadOnly = false;
                copy.FileName = string.Empty;
                library.SaveDefault(copy, true);
            }
        }
    }
}
