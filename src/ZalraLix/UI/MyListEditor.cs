/*
 * Shows each item of a bound list as one row of controls in a scrolling panel, followed by a
 * trailing row for a fresh item that is not yet in the list. Column positions are computed only by
 * RebuildRows, so columns are defined with the Add*Column methods before ChangeBindingTo. When the
 * list is an IBindingList, its ListChanged events drive updates: an added item turns the trailing
 * row into a normal row and appends a new trailing row, while any other change rebuilds every row.
 * Each column control's Tag carries its row kind and zero-based row number, which the lookups rely
 * on.
 */
namespace ZalraLix.UI
{
    using ZalraLixShared;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq.Bridge;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// T needs a parameterless constructor because the trailing row is backed by a new T created
    /// for each pending entry.
    /// </summary>
    public class MyListEditor<T> : UserControl where T: class, IMyListeditorItem, new()
    {
        private IList<T> boundList;
        /// <summary>
        /// While false, ListChanged events are dropped entirely; ResumeUpdate turns them back on
        /// and rebuilds once to catch up.
        /// </summary>
        private bool updatesEnabled = true;
        private string intBoxDataMember = "Original Order";
        private int removeButtonWidth = 60;
        private int rowNumberWidth = 20;
        /// <summary>
        /// Content y-coordinate for the next row; reset to 0 by each rebuild and advanced by the
        /// tallest control of every row added.
        /// </summary>
        private int nextRowTop;
        /// <summary>
        /// Item behind the trailing row; it joins the bound list only when a combobox change finds
        /// it fully assigned.
        /// </summary>
        private T newItem;
        private readonly List<ColumnDefinition> columns = new List<ColumnDefinition>();
        /// <summary>
        /// Index 0 is the row-number column and indexes 1..n the defined columns; the lefts list
        /// has one extra last entry, where the remove button sits. Both are set by RebuildRows and
        /// reused when a row is appended.
        /// </summary>
        private List<int> columnLefts;
        private List<int> columnWidths;
        private Action checkedItemsChanged;
        private Button lastRemoveButton;
        private IContainer components;
        /// <summary>
        /// Unbound checkboxes grouped by the item they belong to, the trailing row's item included;
        /// emptied on each rebuild.
        /// </summary>
        private readonly DictionaryOfLists<T, Control> checkboxesByItem = new DictionaryOfLists<T, Control>();
        private ToolTip toolTip;
        protected Panel contents;

        /// <summary>
        /// Raised whenever an unbound checkbox changes state, and once on every rebuild after all
        /// checkboxes are discarded.
        /// </summary>
        public event Action CheckedItemsChanged
        {
            add
            {
                Action current = this.checkedItemsChanged;
                // Retries the compare-exchange until no other thread replaced the delegate between
                // the read and the write, so a concurrent subscription is not lost.
                while (true)
                {
                    Action expected = current;
                    Action combined = (Action)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange<Action>(ref this.checkedItemsChanged, combined, expected);
                    if (ReferenceEquals(current, expected))
                    {
                        break;
                    }
                }
            }
            remove
            {
                Action current = this.checkedItemsChanged;
                while (true)
                {
                    Action expected = current;
                    Action reduced = (Action)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange<Action>(ref this.checkedItemsChanged, reduced, expected);
                    if (ReferenceEquals(current, expected))
                    {
                        break;
                    }
                }
            }
        }

        public MyListEditor()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Column settings take effect at the next rebuild; widthInPercent is a share of the width
        /// left after the number column, remove button and gaps.
        /// </summary>
        public void AddComboboxColumn(string datamember, BindingList<object> possibleValues, float widthInPercent)
        {
            this.columns.Add(new ColumnDefinition { 
                columnType = ColumnType.Combobox, 
                dataMember = datamember, 
                possibleValues = possibleValues, 
                widthInPercent = widthInPercent
            });
        }

        public void AddTextboxColumn(string datamember, string tooltip, float widthInPercent)
        {
            ColumnDefinition column = new ColumnDefinition { 
                columnType = ColumnType.Textbox, 
                dataMember = datamember, 
                widthInPercent = widthInPercent
            };
            column.SetTooltip(tooltip);
            this.columns.Add(column);
        }

        /// <summary>
        /// Has no data member: the checked state lives only in the checkbox and is read through
        /// GetCheckedItems.
        /// </summary>
        public void AddUnboundCheckboxColumn(float widthInPercent)
        {
            this.columns.Add(new ColumnDefinition { columnType = ColumnType.UnboundCheckbox, widthInPercent = widthInPercent });
        }

        /// <summary>
        /// Every row shows the same fixed text in this column.
        /// </summary>
        internal void AddLabelColumn(string labelText, float widthInPercent)
        {
            this.columns.Add(new ColumnDefinition { columnType = ColumnType.Label, labelText = labelText, widthInPercent = widthInPercent });
        }

        internal void ClearColumns()
        {
            this.columns.Clear();
            // Clearing columns also unbinds and clears the rows, because existing rows were built
            // for the old column set and their handlers use the bound list.
            this.ChangeBindingTo(null);
            this.ClearRows();
        }

        internal void AddIntBoxColumn(string dataMember, float widthInPercent, string tooltip)
        {
            ColumnDefinition column = new ColumnDefinition { dataMember = dataMember, columnType = ColumnType.IntBox, widthInPercent = widthInPercent };
            column.SetTooltip(tooltip);
            this.columns.Add(column);
        }

        /// <summary>
        /// Handed to each textbox column as its TextConverter, also run after manual entry; the
        /// base returns the value unchanged.
        /// </summary>
        protected virtual string ConvertTextboxValue(string valueFromData)
        {
            return valueFromData;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // Unbinding detaches OnListChanged, so the list stops calling into this editor.
            this.Unbind();
            base.Dispose(disposing);
        }

        /// <summary>
        /// An item is listed once per checked box, so with two checkbox columns both checked it
        /// appears twice; the trailing row's item is included when its box is checked.
        /// </summary>
        public List<T> GetCheckedItems()
        {
            List<T> list = new List<T>();
            foreach (KeyValuePair<T, List<Control>> pair in this.checkboxesByItem)
            {
                foreach (Control control in pair.Value)
                {
                    CheckBox box = control as CheckBox;
                    if ((box != null) && box.Checked)
                    {
                        list.Add(pair.Key);
                    }
                }
            }
            return list;
        }

        private void Unbind()
        {
            this.ChangeBindingTo(null);
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (this.updatesEnabled)
            {
                // A disposed editor that still receives events detaches its handler and does
                // nothing else.
                if (base.IsDisposed)
                {
                    IBindingList list = this.boundList as IBindingList;
                    if (list != null)
                    {
                        list.ListChanged -= new ListChangedEventHandler(this.OnListChanged);
                    }
                }
                else if (e.ListChangedType == ListChangedType.ItemAdded)
                {
                    if (this.contents.IsDisposed)
                    {
                        throw new InvalidOperationException("MyListEditor<T>.xmo() - Cannot use MyListEditor form that has already been closed.");
                    }
                    // The trailing row was built with number Count+1 before the add, so its
                    // zero-based tag equals the new item's index when the item is appended: with 3
                    // items the trailing row is tagged 3, and the added item gets NewIndex 3, so
                    // GetRowTop finds that row.
                    this.contents.Controls.Add(this.CreateRowNumberLabel(e.NewIndex + 1, this.GetRowTop(e.NewIndex)));
                    // Enables the trailing row's remove button, then retags every Pending control
                    // as Existing; remove buttons are always created Pending, so earlier ones are
                    // retagged too.
                    this.SetControlsEnabled(RowKind.Pending, true);
                    foreach (Control control in this.GetControlsOfKind(RowKind.Pending))
                    {
                        RowTag tag = control.Tag as RowTag;
                        if (tag != null)
                        {
                            tag.kind = RowKind.Existing;
                        }
                    }
                    // The new trailing row goes at nextRowTop and reuses the column positions from
                    // the last rebuild.
                    this.AddNewItemRow(this.columnLefts, this.columnWidths);
                }
                else
                {
                    // Every change type other than an add rebuilds all rows from scratch.
                    this.RebuildRows();
                }
            }
        }

        /// <summary>
        /// Returns the Top of the first control tagged with the given zero-based row number, offset
        /// by the vertical scroll position, or 0 if none matches. Remove buttons keep the default
        /// number 0, so they can match row 0.
        /// </summary>
        private int GetRowTop(int rowNumber)
        {
            for (int i = 0; i < this.contents.Controls.Count; i++)
            {
                RowTag tag = this.contents.Controls[i].Tag as RowTag;
                if ((tag != null) && (tag.rowNumber == rowNumber))
                {
                    return (this.contents.Controls[i].Top + this.contents.AutoScrollPosition.Y);
                }
            }
            return 0;
        }

        private Control CreateRowNumberLabel(int number, int top)
        {
            Label label = new Label {
                Name = "dataRow{Rownum}"
            };
            // Number -1 yields an empty label; 3 yields "3)". The label has no Tag, so kind and
            // row lookups never see it.
            label.Text = (number != -1) ? (number.ToString() + ")") : string.Empty;
            label.Width = this.rowNumberWidth;
            label.Top = top;
            return label;
        }

        /// <summary>
        /// rowHeight comes back as the tallest column control; the number label and button do not
        /// count toward it.
        /// </summary>
        private void CreateRow(T item, IList<int> lefts, IList<int> widths, int top, out int rowHeight, int rowNumber, bool removable, RowKind kind)
        {
            T data = item;
            List<Control> list = new List<Control>();
            rowHeight = 0;
            // AutoScrollPosition is zero or negative when the panel is scrolled, so adding it
            // turns a content y into a panel y and a row added while scrolled lands in the right
            // place.
            int rowTop = top + this.contents.AutoScrollPosition.Y;
            list.Add(this.CreateRowNumberLabel(rowNumber, rowTop));
            for (int j = 0; j < this.columns.Count; j++)
            {
                Control control;
                if (this.columns[j].columnType == ColumnType.Combobox)
                {
                    GenericComboBox<object> comboBox = new GenericComboBox<object>();
                    comboBox.ChangeBindingTo(data, this.columns[j].dataMember, this.columns[j].possibleValues);
                    comboBox.Text = ZalraLix.L.Loc("None Selected");
                    // Whichever row's combobox changes, the check looks at the trailing newItem;
                    // once it reports fully assigned it is added, which raises ItemAdded and
                    // promotes its row.
                    comboBox.SelectedIndexChanged += (sender, args) => {
                        if (this.newItem.IsFullyAssigned)
                        {
                            this.boundList.Add(this.newItem);
                        }
                    };
                    control = comboBox;
                }
                else if (this.columns[j].columnType == ColumnType.Label)
                {
                    Label label = new Label {
                        Text = this.columns[j].labelText
                    };
                    control = label;
                }
                else if (this.columns[j].columnType == ColumnType.UnboundCheckbox)
                {
                    CheckBox checkBox = new CheckBox();
                    control = checkBox;
                    checkBox.CheckedChanged += new EventHandler(this.OnCheckboxChanged);
                    // Registers the checkbox under its item so GetCheckedItems can map checked
                    // boxes back to items.
                    this.checkboxesByItem.Add(data, control);
                }
                else if (this.columns[j].columnType == ColumnType.Textbox)
                {
                    MyTextbox mtb = new MyTextbox {
                        TextConverter = new Func<string, string>(this.ConvertTextboxValue),
                        StylizeCallback = new Action<MyTextbox>(this.StylizeTextbox),
                        CallConverterAfterManualEntry = true
                    };
                    mtb.ChangeBindingTo(data, this.columns[j].dataMember);
                    control = mtb;
                }
                else
                {
                    // IntBox, the enum's default value, and any type not matched above get an
                    // IntTextbox.
                    IntTextbox intTextbox = new IntTextbox();
                    intTextbox.ChangeBindingTo(data, this.columns[j].dataMember);
                    control = intTextbox;
                }
                control.Left = lefts[j + 1];
                control.Width = widths[j + 1];
                if (!string.IsNullOrEmpty(this.columns[j].GetTooltip()))
                {
                    this.toolTip.SetToolTip(control, this.columns[j].GetTooltip());
                }
                control.Top = rowTop;
                // Column controls store the zero-based row, so the row labelled 1 gets tag 0.
                control.Tag = new RowTag { 
                    kind = kind, 
                    rowNumber = rowNumber - 1
                };
                rowHeight = Math.Max(rowHeight, control.Height);
                list.Add(control);
            }
            Button button = new Button();
            button.Text = ZalraLix.L.Loc("Remove");
            // Removes the item captured for this row; on a bound IBindingList that raises
            // ListChanged and rebuilds the rows.
            button.Click += delegate (object sender, EventArgs args) {
                this.boundList.Remove(data);
            };
            button.Top = rowTop;
            button.Left = lefts[lefts.Count - 1];
            button.Width = this.removeButtonWidth;
            // Remove buttons are tagged Pending with row number 0, so each ItemAdded pass enables
            // every one of them.
            button.Tag = new RowTag {
                kind = RowKind.Pending
            };
            this.lastRemoveButton = button;
            list.Add(button);
            foreach (Control rowControl in list)
            {
                // The horizontal scroll offset is applied to every control of the row, the number
                // label included.
                rowControl.Left += this.contents.AutoScrollPosition.X;
            }
            this.contents.Controls.AddRange(list.ToArray());
            // The trailing row's button stays disabled until its item joins the list.
            if (!removable)
            {
                button.Enabled = false;
            }
        }

        protected virtual void StylizeTextbox(MyTextbox mtb)
        {
        }

        private void OnCheckboxChanged(object sender, EventArgs e)
        {
            ExtensionMethodsShared.Fire(this.checkedItemsChanged);
        }

        private void AddNewItemRow(List<int> lefts, List<int> widths)
        {
            this.newItem = new T();
            int rowHeight;
            // The trailing row is numbered one past the last existing row and never offers
            // removal.
            this.CreateRow(this.newItem, lefts, widths, this.nextRowTop, out rowHeight, this.boundList.Count + 1, false, RowKind.Pending);
            this.nextRowTop += rowHeight;
        }

        private void SetControlsEnabled(RowKind kind, bool enabled)
        {
            foreach (Control control in this.GetControlsOfKind(kind))
            {
                control.Enabled = enabled;
            }
        }

        internal void CheckAllCheckboxes()
        {
            // CheckedChanged fires only for boxes whose state actually changes, so the event is
            // raised once per newly checked box, the trailing row's box included.
            foreach (CheckBox box in this.contents.Controls.OfType<CheckBox>())
            {
                box.Checked = true;
            }
        }

        private IEnumerable<Control> GetControlsOfKind(RowKind kind)
        {
            for (int index = 0; index < this.contents.Controls.Count; index++)
            {
                RowTag currentTag = this.contents.Controls[index].Tag as RowTag;
                if ((currentTag != null) && (currentTag.kind == kind))
                {
                    yield return this.contents.Controls[index];
                }
            }
        }

        private void RebuildRows()
        {
            this.contents.SuspendLayout();
            this.ClearRows();
            this.checkboxesByItem.Clear();
            this.OnCheckboxChanged(null, new EventArgs());
            this.nextRowTop = 0;
            if (this.boundList != null)
            {
                // For example, with Width 240 and two columns at 50%: 240 − 8 − 20 − 60 − 15 =
                // 137, so each column is (int)(137 × 50 / 100) = 68 wide.
                int availableWidth = ((base.Width - (this.columns.Count * 4)) - this.rowNumberWidth) - this.removeButtonWidth;
                availableWidth -= 15;
                this.columnLefts = new List<int>();
                this.columnWidths = new List<int>();
                this.columnLefts.Add(0);
                this.columnWidths.Add(this.rowNumberWidth);
                int offset = this.rowNumberWidth;
                for (int i = 0; i < this.columns.Count; i++)
                {
                    this.columnWidths.Add((int) ((availableWidth * this.columns[i].widthInPercent) / 100f));
                    // Each left is the sum of earlier widths, the number column's among them, plus
                    // the gaps: the first column starts at 20 + 4 = 24.
                    this.columnLefts.Add((4 * (i + 1)) + offset);
                    offset += this.columnWidths[i + 1];
                }
                // Continuing the example, the second column starts at 8 + 88 = 96 and the remove
                // button at 96 + 68 = 164, with no gap before the button.
                this.columnLefts.Add(this.columnLefts[this.columnLefts.Count - 1] + this.columnWidths[this.columnWidths.Count - 1]);
                int rowNumber = 1;
                foreach (T item in this.boundList)
                {
                    int rowHeight;
                    this.CreateRow(item, this.columnLefts, this.columnWidths, this.nextRowTop, out rowHeight, rowNumber, true, RowKind.Existing);
                    this.nextRowTop += rowHeight;
                    rowNumber++;
                }
                this.AddNewItemRow(this.columnLefts, this.columnWidths);
                // An ObjectDisposedException from resuming layout is swallowed, leaving the rows
                // as built.
                try
                {
                    this.contents.ResumeLayout();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private void ClearRows()
        {
            // Copies the controls to an array first, because disposing a child removes it from the
            // collection being walked.
            Control[] rowControls = new Control[this.contents.Controls.Count];
            this.contents.Controls.CopyTo(rowControls, 0);
            foreach (object obj2 in rowControls)
            {
                Control c = obj2 as Control;
                c.Dispose();
            }
            this.contents.Controls.Clear();
        }

        /// <summary>
        /// Only an IBindingList gets live updates; a plain IList is drawn once and later changes
        /// appear only after ResumeUpdate or a rebind. Passing null detaches the handler but leaves
        /// the current rows on screen.
        /// </summary>
        public void ChangeBindingTo(IList<T> list)
        {
            IBindingList oldList = this.boundList as IBindingList;
            if (oldList != null)
            {
                oldList.ListChanged -= new ListChangedEventHandler(this.OnListChanged);
            }
            this.boundList = list;
            IBindingList newList = list as IBindingList;
            if (newList != null)
            {
                newList.ListChanged += new ListChangedEventHandler(this.OnListChanged);
            }
            if (this.boundList != null)
            {
                this.RebuildRows();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }

        public void ResumeUpdate()
        {
            this.updatesEnabled = true;
            this.RebuildRows();
        }

        public void SuspendUpdate()
        {
            this.updatesEnabled = false;
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.contents = new Panel();
            this.toolTip = new ToolTip(this.components);
            base.SuspendLayout();
            this.contents.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.contents.AutoScroll = true;
            this.contents.Location = new Point(0, 0);
            this.contents.Name = "contents";
            this.contents.Size = new Size(240, 222);
            this.contents.TabIndex = 0;
            base.AutoScaleMode = AutoScaleMode.None;
            base.Controls.Add(this.contents);
            base.Name = "MyListEditor";
            base.Size = new Size(240, 225);
            base.ResumeLayout(false);
        }

        public enum ColumnType
        {
            IntBox,
            Combobox,
            Label,
            UnboundCheckbox,
            Textbox
        }

        /// <summary>
        /// Existing marks rows of items already in the list; Pending marks the trailing row and
        /// every freshly created remove button.
        /// </summary>
        private enum RowKind
        {
            Existing,
            Pending
        }

        private class RowTag
        {
            /// <summary>
            /// Zero-based row index, one less than the number shown in the row label.
            /// </summary>
            public MyListEditor<T>.RowKind kind;
            public int rowNumber;
        }

        private class ColumnDefinition
        {
            public string labelText;
            public string dataMember;
            public MyListEditor<T>.ColumnType columnType;
            public BindingList<object> possibleValues;
            /// <summary>
            /// Percentage of the width left after the fixed parts, not of the whole control.
            /// </summary>
            public float widthInPercent;
            private string tooltip;

            public string GetTooltip()
            {
                return this.tooltip;
            }

            public void SetTooltip(string value)
            {
                this.tooltip = value;
            }
        }
    }
}
