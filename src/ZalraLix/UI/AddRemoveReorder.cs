using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalraLix.UI
{
    /// <summary>
    /// Picks an ordered selection out of a list of items: the left list holds the items not yet
    /// chosen, the right list the chosen ones in order. Adding, removing and moving change the
    /// selected list of Value directly.
    /// </summary>
    public class AddRemoveReorder<T> : UserControl where T : class
    {
        /// <summary>
        /// All items on offer, and the list of chosen items that the control edits.
        /// </summary>
        public class ValueDescription<TValue>
        {
            /// <summary>
            /// Read only when the lists are rebuilt, since the control does not listen to its
            /// changes.
            /// </summary>
            internal readonly BindingList<TValue> All;
            /// <summary>
            /// Edited in place by Add, Remove, Up and Down. It may hold items that are not in All,
            /// and those are still shown.
            /// </summary>
            internal readonly IList<TValue> Selected;

            public ValueDescription(BindingList<TValue> all, IList<TValue> selected)
            {
                All = all;
                Selected = selected;
            }
        }

        /// <summary>
        /// Shows an item by its IUITextProvider text when it has one.
        /// </summary>
        private sealed class Entry
        {
            public readonly T Item;

            public Entry(T item)
            {
                Item = item;
            }

            public override string ToString()
            {
                var provider = Item as IUITextProvider;
                return provider != null ? provider.UIText : Item.ToString();
            }
        }

        private ValueDescription<T> value;
        private readonly ListBox availableList;
        private readonly ListBox selectedList;

        public AddRemoveReorder()
        {
            SuspendLayout();
            // IntegralHeight false lets the lists fill their cell instead of shrinking to whole
            // rows.
            availableList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            selectedList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            availableList.DoubleClick += delegate { AddSelected(); };
            selectedList.DoubleClick += delegate { RemoveSelected(); };

            // The columns hold the offered items, Add/Remove, the chosen items, then Up/Down. The
            // two lists share the space the auto-sized button columns leave.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 1 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.Controls.Add(availableList, 0, 0);
            table.Controls.Add(CreateButtonColumn(CreateButton(L.Loc("Add"), AddSelected), CreateButton(L.Loc("Remove"), RemoveSelected)), 1, 0);
            table.Controls.Add(selectedList, 2, 0);
            table.Controls.Add(CreateButtonColumn(CreateButton(L.Loc("Up"), () => MoveSelected(-1)), CreateButton(L.Loc("Down"), () => MoveSelected(1))), 3, 0);
            Controls.Add(table);
            ResumeLayout(false);
        }

        private static Button CreateButton(string text, Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += delegate { action(); };
            return button;
        }

        private static Control CreateButtonColumn(params Button[] buttons)
        {
            var column = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };
            column.Controls.AddRange(buttons);
            return column;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ValueDescription<T> Value
        {
            get { return value; }
            set
            {
                this.value = value;
                // A new Value leaves nothing selected in the chosen list.
                Rebuild(null);
            }
        }

        /// <summary>
        /// Refills both lists; the offered items keep the order of All.
        /// </summary>
        private void Rebuild(T selectInChosen)
        {
            // BeginUpdate holds repainting until both lists are filled.
            availableList.BeginUpdate();
            selectedList.BeginUpdate();
            availableList.Items.Clear();
            selectedList.Items.Clear();
            if (value != null)
            {
                foreach (T item in value.All)
                {
                    // Contains compares with Equals, so an item of All that equals a chosen one is
                    // not offered.
                    if (!value.Selected.Contains(item))
                        availableList.Items.Add(new Entry(item));
                }
                foreach (T item in value.Selected)
                {
                    int index = selectedList.Items.Add(new Entry(item));
                    // == on a class type parameter compares references, so only that very instance
                    // is selected. If it is chosen twice, the last copy is the one selected.
                    if (item == selectInChosen)
                        selectedList.SelectedIndex = index;
                }
            }
            availableList.EndUpdate();
            selectedList.EndUpdate();
        }

        private void AddSelected()
        {
            var entry = availableList.SelectedItem as Entry;
            if (value == null || entry == null)
                return;
            // The item goes to the end and stays selected in the chosen list, so it can be moved
            // at once.
            value.Selected.Add(entry.Item);
            Rebuild(entry.Item);
        }

        private void RemoveSelected()
        {
            var entry = selectedList.SelectedItem as Entry;
            if (value == null || entry == null)
                return;
            // Remove drops the first equal item.
            value.Selected.Remove(entry.Item);
            Rebuild(null);
        }

        /// <param name="offset">-1 moves the chosen item up, 1 down.</param>
        private void MoveSelected(int offset)
        {
            var entry = selectedList.SelectedItem as Entry;
            if (value == null || entry == null)
                return;
            // IndexOf finds the first equal item, so with duplicates that one moves.
            int index = value.Selected.IndexOf(entry.Item);
            int target = index + offset;
            // Up on the first item or Down on the last does nothing.
            if (index < 0 || target < 0 || target >= value.Selected.Count)
                return;
            // Removing first and then inserting at target moves by one either way: [A, B, C] with
            // B moved down gives [A, C], then [A, C, B].
            value.Selected.RemoveAt(index);
            value.Selected.Insert(target, entry.Item);
            Rebuild(entry.Item);
        }
    }
}
