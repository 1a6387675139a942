/*
 * Edits the channel assignments of a list of cues in a grid with one row per cue: column 0 holds
 * the formatted assignment text and column 1 a lock image. Typed edits are parsed by the
 * converter, validated by the adapter, written back to the cue and locked. A click on column 1
 * toggles the lock, Delete clears the selected assignments, and two buttons lock or unlock every
 * cue. Any list change sets a dirty flag that the next OnPaint turns into one full rebuild. A
 * change to a single assignment refreshes only that row. latch suppresses those single-row
 * refreshes during bulk operations, and latch2 marks programmatic cell writes so they are not
 * treated as user edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace ZalraLix.UI.Export
{
    public class SubitemsCAEditor2 : System.Windows.Forms.UserControl, ZalraLix.UI.IMutableEditControl
    {
        internal SubitemsCAEditor2(ZalraLix.Export.FiringSystemInformationToGUIAdapter p)
        {
            InitializeComponent();
            this.p = p;
            grid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(grid_CellFormatting);
        }

        /// <summary>
        /// Column 1 is the lock image column; its tooltip is assigned per cell each time the cell
        /// is formatted.
        /// </summary>
        void grid_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == 1)
            {
                var c = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                c.ToolTipText = ZalraLix.L.Loc("This field is locked by an owning cue. To unlock, just click on the lock icon.");
            }
        }

        #region IMutableEditControl Members
        
        /// <summary>
        /// Bound cues; each grid row's Tag holds the cue at the same index.
        /// </summary>
        BindingList<ZalraLix.Cue> list;

        AutoSequence seq;

        ZalraLix.Export.ChannelAssignmentConverter converter;

        /// <summary>
        /// Blank 1x1 image shown in column 1 for unlocked rows in place of the lock picture.
        /// </summary>
        readonly System.Drawing.Bitmap lockIconBitmap = new System.Drawing.Bitmap(1, 1);

        ZalraLix.Export.FiringSystemInformationToGUIAdapter p;

        /// <summary>
        /// p.obj must be the owning AutoSequence and the property bag must hold the converter; both
        /// casts throw otherwise.
        /// </summary>
        public void ChangeBindingTo(object o, ZalraLix.UI.CreateControlParams p)
        {
            if (!(o is BindingList<ZalraLix.Cue>)) throw new ArgumentException("Tried to bind channel assignment multi-editor to wrong object type.");
            this.ChangeBindingTo((AutoSequence)p.obj, o as BindingList<ZalraLix.Cue>, (ZalraLix.Export.ChannelAssignmentConverter)p.propertyBag[ZalraLix.UI.GenericUI.GenericEditor.propertyBagKeyConverter]);
        }

        /// <summary>
        /// Detaches from the old list and from every old cue's assignment before swapping, so stale
        /// cues stop refreshing this grid. If either list or parent is null, the method returns
        /// after detaching, leaves the converter and grid untouched and subscribes to nothing;
        /// MyDispose relies on this to unhook.
        /// </summary>
        public void ChangeBindingTo(AutoSequence parent, BindingList<ZalraLix.Cue> list, ZalraLix.Export.ChannelAssignmentConverter converter)
        {
            if (this.list != null)
            {
                this.list.ListChanged -= new ListChangedEventHandler(list_ListChanged);
                foreach (ZalraLix.Cue cue in this.list)
                {
                    cue.ChAssignment.PropertyChanged -= this.ChAssignment_PropertyChanged;
                }
            }

            this.list = list;
            seq = parent;
            if (list == null || parent == null) return;
            this.converter = converter;

            list.ListChanged += new ListChangedEventHandler(list_ListChanged);
            foreach(ZalraLix.Cue cue in list) {
                cue.ChAssignment.PropertyChanged += this.ChAssignment_PropertyChanged;
            }
            ApplyBinding();
        }

        public void MyDispose()
        {
            this.ChangeBindingTo(null, null, null);
        }

        /// <summary>
        /// Returns at once while DoToAll holds latch, because DoToAll rebuilds the whole grid
        /// afterwards. Otherwise it finds the row whose cue's assignment is the sender by
        /// reference; senders not in the grid are ignored.
        /// </summary>
        private void ChAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!latch.IsFree) return; 

            if (sender == null)
            {
                throw new ArgumentNullException("In ChannelAssignmentMultiEditor: The sender of the property changed event can not be null.");
            }

            ZalraLix.Cue relevantCue = null;
            int i;
            System.Windows.Forms.DataGridViewRow row;

            int rowIndex = -1;
            for (i = 0; i < this.grid.Rows.Count; i++)
            {
                ZalraLix.Cue cue = (ZalraLix.Cue)this.grid.Rows[i].Tag;
                if (object.ReferenceEquals(cue.ChAssignment, sender))
                {
                    relevantCue = cue;
                    rowIndex = i;
                    break;
                }
            }

            if (relevantCue == null)
            {
                return;
            }

            row = this.grid.Rows[rowIndex];
            // Holding latch2 lets the CellValueChanged handler see this write as a refresh, so it
            // replaces the value without re-locking it.
            using (latch2.GetToken())
            {
                row.Cells[0].Value = converter.FormatAssignment(relevantCue.ChAssignment);
                row.Cells[0].Value = converter.FormatAssignment(relevantCue.ChAssignment);
                RedrawLayoutForRow(relevantCue, row);
            }
        }

        #endregion

        readonly ZalraLixShared.Latch latch = new ZalraLixShared.Latch();
        readonly ZalraLixShared.Latch latch2 = new ZalraLixShared.Latch();
        
        #region Handlers

        /// <summary>
        /// Outside the designer, list changes mark the grid dirty and request a repaint; OnPaint
        /// rebuilds it once, so a burst of changes costs one rebuild.
        /// </summary>
        private void list_ListChanged(object sender, ListChangedEventArgs e)
        {
            // In the designer the grid is rebuilt immediately, since deferred repaint rebuilds are
            // not used there.
            if (global::ControlHelpers.IsInDesignMode(this)) ApplyBinding();
            else { dirty = true; this.Invalidate(); }
        }

        bool dirty = false;
        /// <summary>
        /// Runs the deferred rebuild before painting and then clears the flag, so several list
        /// changes between paints cost one ApplyBinding.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Contract.Requires(!object.ReferenceEquals(e, null));

            if (dirty)
            {
                ApplyBinding();
                dirty = false;
            }
            base.OnPaint(e);
        }
        
        /// <summary>
        /// Discards and recreates every row from list, with 1-based row headers: three cues give
        /// the headers "1", "2" and "3". The control height is then set to the grid's desired
        /// height so all rows fit. list and converter must be set.
        /// </summary>
        void ApplyBinding()
        {
            grid.SuspendLayout();
            this.grid.Rows.Clear();
            
            for (int i = 0; i < this.list.Count; i++)
            {
                System.Windows.Forms.DataGridViewRow row = new System.Windows.Forms.DataGridViewRow();
                row.HeaderCell.Value = (i + 1).ToString();
                row.Tag = this.list[i];
                row.Cells.Add(new System.Windows.Forms.DataGridViewTextBoxCell {
                    Value = converter.FormatAssignment(this.list[i].ChAssignment)
                });
                row.Cells.Add(new System.Windows.Forms.DataGridViewImageCell());

                RedrawLayoutForRow(list[i], row);
                this.grid.Rows.Add(row);
            }

            int height = grid.DesiredHeight();

            this.Height = height;

            grid.ResumeLayout();
           
        }

        /// <summary>
        /// Column 1 shows the lock picture when the assignment is fixed and the blank bitmap
        /// otherwise.
        /// </summary>
        private void RedrawLayoutForRow(ZalraLix.Cue cue, System.Windows.Forms.DataGridViewRow row)
        {
            if (cue.ChAssignment.IsFixed) row.Cells[1].Value = global::ImageResources.ImageResource23();
            else row.Cells[1].Value = lockIconBitmap;
        }

        /// <summary>
        /// Accepts only data rows (RowIndex &gt;= 0 excludes the header row) in the lock column; in
        /// that case row and cue come from the grid and its Tag.
        /// </summary>
        bool TryGetRowUnderMouse(System.Windows.Forms.DataGridViewCellMouseEventArgs e, out System.Windows.Forms.DataGridViewRow row, out ZalraLix.Cue cue)
        {
            bool validMouseLocation = e.RowIndex >= 0 && e.ColumnIndex == 1;
            
            if (validMouseLocation)
            {
                row = this.grid.Rows[e.RowIndex];
                cue = (ZalraLix.Cue)row.Tag;
            }
            else
            {
                row = null;
                cue = null;
            }

            return validMouseLocation;
        }
        
        /// <summary>
        /// Shows a hand cursor only over lock cells, signalling that they are clickable.
        /// </summary>
        void grid_CellMouseMove(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            ZalraLix.Cue cue;
            System.Windows.Forms.DataGridViewRow row;
            bool valid = this.TryGetRowUnderMouse(e, out row, out cue);
            if(valid)
            {
                this.Cursor = System.Windows.Forms.Cursors.Hand;
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Toggles the fixed state of the clicked row's assignment and then redraws only that row's
        /// lock image.
        /// </summary>
        void grid_CellMouseClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            ZalraLix.Cue cue;
            System.Windows.Forms.DataGridViewRow row;
            bool valid = this.TryGetRowUnderMouse(e, out row, out cue);
            if (valid)
            {
                if (cue.ChAssignment.IsFixed)
                {
                    cue.ChAssignment.UnFix();
                }
                else
                {
                    cue.ChAssignment.AnnounceFixed();
                }
                RedrawLayoutForRow(cue, row);
            }
        }

        /// <summary>
        /// Delete clears the assignment of each selected cell in column 0, skipping header cells
        /// and rows without a cue. The selection is copied into an array first, so the loop does
        /// not depend on grid changes made while clearing. Afterwards only the last cleared cell
        /// stays selected.
        /// </summary>
        private void grid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                var cells = new System.Windows.Forms.DataGridViewCell[this.grid.SelectedCells.Count];
                this.grid.SelectedCells.CopyTo(cells, 0);
                int lastRow = -1;
                int lastCol = -1;
                foreach (var cell in cells)
                {
                    if (cell.ColumnIndex == 0 && cell.RowIndex >= 0)
                    {
                        lastRow = cell.RowIndex;
                        lastCol = cell.ColumnIndex;
                        ZalraLix.Cue cue = this.grid.Rows[cell.RowIndex].Tag as ZalraLix.Cue;
                        if (cue != null)
                        {
                            cue.ChAssignment.ClearAssignment();
                        }
                    }
                }
                this.grid.ClearSelection();
                if (lastRow >= 0)
                {
                    this.grid.Rows[lastRow].Cells[lastCol].Selected = true;
                }
            }
        }

        /// <summary>
        /// Holds latch while applying act to every cue, so the per-assignment handler skips its row
        /// refreshes. A single ApplyBinding then redraws all rows at once.
        /// </summary>
        void DoToAll(Action<ZalraLix.Cue> act)
        {
            using (latch.GetToken())
            {
                foreach (ZalraLix.Cue cue in this.list)
                {
                    act(cue);
                }
            }

            this.ApplyBinding();
        }

        /// <summary>
        /// Shared, stateless actions for the lock-all and unlock-all buttons.
        /// </summary>
        static readonly Action<ZalraLix.Cue> actLock = (ZalraLix.Cue cue) => { cue.ChAssignment.AnnounceFixed(); };
        void btnLockAll_Click(object sender, EventArgs e)
        {
            var act = actLock;

            this.DoToAll(act);
        }

        static readonly Action<ZalraLix.Cue> actUnlock = (ZalraLix.Cue cue) => { cue.ChAssignment.UnFix(); };
        void btnUnlockAll_Click(object sender, EventArgs e)
        {
            var act = actUnlock;

            DoToAll(act);
        }
        #endregion


        #region Windows Forms Designer Section
        
        /// <summary>
        /// MyDispose runs for both disposal paths, unhooking the list and cue handlers so the bound
        /// cues no longer reference this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    lockIconBitmap.Dispose();
                }
            }
            this.MyDispose();
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// The CellValueChanged handler reacts only to column 0 of data rows that carry a cue. A
        /// parsed and validated value replaces the cue's assignment and is locked when latch2 is
        /// free and the value differs. When the edited row index is above 0, it scans rows from
        /// index 1 and switches the sequence to Multiple on the first assigned, fixed one. For
        /// example, a user edit to row index 2 locks it, so the scan finds it and sets Multiple. If
        /// parsing fails, the converter's default assignment text becomes the message. Any
        /// non-empty message turns the cell red and shows an info bubble.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubitemsCAEditor2));
            this.grid = new System.Windows.Forms.DataGridView();
            this.lockButton = new System.Windows.Forms.Button();
            this.unlockButton = new System.Windows.Forms.Button();
            this.channelAssignment = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lockIcon = new System.Windows.Forms.DataGridViewImageColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.grid, "grid");
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.channelAssignment,
            this.lockIcon});
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.ShowEditingIcon = false;
            this.grid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.grid_CellMouseClick);
            this.grid.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.grid_CellMouseMove);
            this.grid.CellValueChanged += (object sender, System.Windows.Forms.DataGridViewCellEventArgs e) =>
                {
                    if (e.RowIndex == -1 || e.ColumnIndex == 1) return;

                    System.Windows.Forms.DataGridViewRow row = this.grid.Rows[e.RowIndex];
                    var cell = row.Cells[0];
                    if (row.Tag != null)
                    {
                        ZalraLix.Cue cue = row.Tag as ZalraLix.Cue;
                        String errorString = string.Empty;
                        ZalraLix.Export.ChannelAssignment newAssignment;
                        if (this.converter.TryParseAssignment((string)cell.Value, out newAssignment))
                        {
                            if (this.p.TryValidateProposedChannelAssignment(newAssignment, out errorString))
                            {
                                if (this.latch2.IsFree && !cue.ChAssignment.Equals(newAssignment)) newAssignment.AnnounceFixed(); // The user changed and validated one, lock it. (Unless we're updating the value, in which case we don't touch the fix status.)
                                cue.ChAssignment = newAssignment;
                                cell.Style.BackColor = this.grid.DefaultCellStyle.BackColor;
                                if (e.RowIndex > 0) // Multiple edit mode is made available only if a row after the first has a fixed CA.
                                {
                                    for (int i = 1; i < this.list.Count; i++)
                                    {
                                        if (this.list[i].ChAssignment.IsAssigned && list[i].ChAssignment.IsFixed)
                                        {
                                            this.seq.SExportSettings.ModeSF = StepperFireMode.Multiple;
                                            break;
                                        }
                                    }
                                }
                                RedrawLayoutForRow(cue, row);
                            }
                        }
                        else
                        {
                            errorString = this.converter.GetDefaultAssignment();
                        }
                        if(errorString != string.Empty)
                        {
                            cell.Style.BackColor = System.Drawing.Color.Red;
                            ZalraLix.Help.HelpAction.ShowInfoBubble(ZalraLix.L.Loc("Invalid Channel Assignment"), errorString, this);
                        }
                    }
                };
            this.grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grid_KeyDown);
            // 
            // lockButton
            // 
            resources.ApplyResources(this.lockButton, "lockButton");
            this.lockButton.Name = "lockButton";
            this.lockButton.UseVisualStyleBackColor = true;
            this.lockButton.Click += new System.EventHandler(this.btnLockAll_Click);
            // 
            // unlockButton
            // 
            resources.ApplyResources(this.unlockButton, "unlockButton");
            this.unlockButton.Name = "unlockButton";
            this.unlockButton.UseVisualStyleBackColor = true;
            this.unlockButton.Click += new System.EventHandler(this.btnUnlockAll_Click);
            // 
            // channelAssignment
            // 
            this.channelAssignment.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.channelAssignment, "channelAssignment");
            this.channelAssignment.Name = "channelAssignment";
            this.channelAssignment.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lockIcon
            // 
            resources.ApplyResources(this.lockIcon, "lockIcon");
            this.lockIcon.Name = "lockIcon";
            // 
            // SubitemsCAEditor2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.unlockButton);
            this.Controls.Add(this.lockButton);
            this.Controls.Add(this.grid);
            this.Name = "SubitemsCAEditor2";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }

        System.ComponentModel.IContainer components;
        System.Windows.Forms.DataGridView grid;
        System.Windows.Forms.Button lockButton;
        System.Windows.Forms.Button unlockButton;
        System.Windows.Forms.DataGridViewTextBoxColumn channelAssignment;
        System.Windows.Forms.DataGridViewImageColumn lockIcon;

        #endregion


        /// <summary>
        /// Registers this editor for properties of type BindingList&lt;Cue&gt;.
        /// </summary>
        public sealed class Attribute : ZalraLix.UI.GenericUI.GenericEditorMutableAttribute
        {
            public Attribute()
                : base(typeof(BindingList<ZalraLix.Cue>))
            {
            }

            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
            protected override IMutableEditControl CreateEditor_internal(CreateControlParams parmesan)
            {
                // The cue entry of the property bag must hold an AdapterHost, whose adapter is
                // used to validate typed assignments.
                return new SubitemsCAEditor2(((global::AdapterHost)parmesan.propertyBag[GenericUI.GenericEditor.propertyBagKeyData_Cue]).GetAdapter());
            }


        }


    }
}
