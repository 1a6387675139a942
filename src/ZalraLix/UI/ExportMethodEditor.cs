/*
 * Shows export settings for a cue by hosting one AnythingEditor in a scrolling panel. The editor
 * is replaced on every ChangeBindingTo call. An AutoSequence gets an editor titled "EXPORT
 * OPTIONS" with the property bag. A SubChoreography gets an untitled editor over a bare object
 * with no bag. Any other cue gets an editor titled "Method". The current editor is rebuilt
 * whenever this control is reparented.
 */
using System;

namespace ZalraLix.UI
{
    public class ExportMethodEditor : System.Windows.Forms.UserControl
    {
        #region Local Variables
        /// <summary>
        /// Current inner editor; this control disposes it when the next binding replaces it.
        /// </summary>
        AnythingEditor innerEdit;
        #endregion

        #region Usercontrol Methods

        public ExportMethodEditor()
        {
            this.InitializeComponent();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public void ChangeBindingTo(ZalraLix.Cue cue, ZalraLixShared.GenericUI.MyPropertyBag propertyBag)
        {
            // The previous inner editor is removed from the panel and disposed.
            edits.Controls.Clear();
            if (innerEdit != null)
            {
                innerEdit.Dispose();
            }
            if (cue is AutoSequence)
            {
                innerEdit = new AnythingEditor(cue, "EXPORT OPTIONS", true, propertyBag);
            }
            else if (cue is ZalraLix.Choreography_Data_Model.SubChoreography)
            {
                innerEdit = new AnythingEditor(new object(), string.Empty, false, null);
            }
            else
            {
                innerEdit = new AnythingEditor(cue, "Method", true, propertyBag);
            }

            // The editor is docked to the top at the panel's width, so its height can exceed the
            // panel, which then scrolls.
            this.edits.Controls.Add(innerEdit);
            innerEdit.Width = this.edits.Width;
            innerEdit.Location = System.Drawing.Point.Empty;
            innerEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.edits.AutoScroll = true;
            innerEdit.TriggerRebuild();
        }
        #endregion

        #region Usercontrol Events
        /// <summary>
        /// Rebuilds the current inner editor when this control is moved to another parent; before
        /// the first binding there is nothing to rebuild.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            if (innerEdit != null)
            {
                innerEdit.TriggerRebuild();
            }
        }
        #endregion

        #region Windows Forms Designer Generated Section
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.edits = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // edits
            // 
            this.edits.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.edits.AutoScroll = true;
            this.edits.Location = new System.Drawing.Point(3, 3);
            this.edits.Name = "edits";
            this.edits.Size = new System.Drawing.Size(144, 144);
            this.edits.TabIndex = 0;
            // 
            // ExportMethodEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.edits);
            this.Name = "ExportMethodEditor";
            this.ResumeLayout(false);

        }

        System.ComponentModel.IContainer components;
        System.Windows.Forms.Panel edits;

        #endregion

    }
}
