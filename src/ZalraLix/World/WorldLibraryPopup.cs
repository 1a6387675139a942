/*
 * Shows the given worlds in a list box and closes on the first selection: a selection change sets
 * DialogResult to OK, and Cancel sets it to Cancel. The caller reads SelectedItem afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.World
{
    public class WorldLibraryPopup : ZalraLix.UI.ZalraLixPopup
    {
        private IContainer components;
        private Button btnCancel;
        private ListBox list;

        public WorldLibraryPopup(IList<FWWorld> objects)
        {
            InitializeComponent();

            list.Items.Clear();
            foreach (var it in objects)
                list.Items.Add(it);
        }

        public FWWorld SelectedItem
        {
            get
            {
                // The cast holds because the constructor adds only FWWorld items; the result is
                // null when nothing is selected.
                return (FWWorld) list.SelectedItem;
            }
        }

        private void cmdCancel_Click(object a, EventArgs b)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WorldLibraryPopup));
            this.btnCancel = new Button();
            this.list = new ListBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.cmdCancel_Click);
            // 
            // list
            // 
            resources.ApplyResources(this.list, ResourceStrings.DecodeString(-412223122));
            this.list.Cursor = Cursors.Hand;
            this.list.FormattingEnabled = true;
            this.list.Name = ResourceStrings.DecodeString(-412223122);
            this.list.SelectedIndexChanged += new EventHandler((a, b) =>
                {
                    if (SelectedItem != null)
                        DialogResult = DialogResult.OK;
                });
            // 
            // WorldLibraryPopup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.list);
            this.Controls.Add(this.btnCancel);
            this.Name = ResourceStrings.DecodeString(-412223135);
            this.ResumeLayout(false);
        }
    }
}
