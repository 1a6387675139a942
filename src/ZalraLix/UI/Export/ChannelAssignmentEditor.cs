/*
 * Edits a single channel assignment with a text box and a lock icon that shows whether the
 * assignment is fixed. ChangeBindingTo must run after construction and before the control is used,
 * because both the icon click and the icon sync read the bound value. Binding hands the value,
 * converter and adapter to the text box and subscribes to the value's PropertyChanged. A property
 * change, leaving the text box, or a click on the icon or its panel all resync the icon's
 * visibility with IsFixed. The nested Attribute creates this editor for ChannelAssignment values,
 * taking the adapter from the property bag.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZalraLix.UI.Export
{
    public class ChannelAssignmentEditor : System.Windows.Forms.UserControl, ZalraLix.UI.IMutableEditControl
    {
        ZalraLix.Export.ChannelAssignment v;
        bool keepSelectedOnEnter = false;
        /// <summary>
        /// Adapter passed from the Attribute factory; it is only handed on to the text box when
        /// binding.
        /// </summary>
        ZalraLix.Export.FiringSystemInformationToGUIAdapter p;

        #region IMutableEditControl Members

        internal ChannelAssignmentEditor(ZalraLix.Export.FiringSystemInformationToGUIAdapter p)
        {
            this.p = p;
            InitializeComponent();
            ttip.SetToolTip(lockIcon, ZalraLix.L.Loc("This field is locked by an owning cue. To unlock, just click on the lock icon."));
            ttip.SetToolTip(labelPanel, ZalraLix.L.Loc("This field is locked by an owning cue. To unlock, just click on the lock icon."));
        }

        /// <summary>
        /// A null or non-ChannelAssignment value throws ArgumentException. The converter is cast
        /// from the property bag's converter entry, so a missing or mistyped entry fails here
        /// before anything is drawn.
        /// </summary>
        public void ChangeBindingTo(object v, ZalraLix.UI.CreateControlParams p)
        {
            if (!(v is ZalraLix.Export.ChannelAssignment)) throw new ArgumentException("Tried to bind channel assignment editor to wrong object type.");
            this.v = v as ZalraLix.Export.ChannelAssignment;
            this.v.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(v_PropertyChanged);
            cellModelEditor1.ChangeBindingTo(this.v, (ZalraLix.Export.ChannelAssignmentConverter)p.propertyBag[ZalraLix.UI.GenericUI.GenericEditor.propertyBagKeyConverter], this.p);
            this.CAFixedOrNotChanged();
        }

        void v_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.CAFixedOrNotChanged();
        }

        public System.Windows.Forms.Control Control { get { return this; } }
        #endregion

        #region Handlers
        private void cellModelEditor1_Leave()
        {
            this.CAFixedOrNotChanged();
        }

        /// <summary>
        /// Changes Visible only when it disagrees with IsFixed, so calling this repeatedly from
        /// several handlers is harmless. Example: fixed value with a hidden icon shows it; fixed
        /// value with a visible icon does nothing.
        /// </summary>
        private void CAFixedOrNotChanged()
        {
            if (lockIcon.Visible && !this.v.IsFixed)
            {
                lockIcon.Visible = false;
            }
            else if (!lockIcon.Visible && this.v.IsFixed)
            {
                lockIcon.Visible = true;
            }
        }

        /// <summary>
        /// Toggles the fixed state and resyncs right away, so the icon is correct even if the
        /// toggle raises no PropertyChanged.
        /// </summary>
        private void lockIcon_Click(object sender, EventArgs e)
        {
            if (v.IsFixed)
            {
                v.UnFix();
                this.CAFixedOrNotChanged();
            }
            else
            {
                v.AnnounceFixed();
                this.CAFixedOrNotChanged();
            }
        }

        /// <summary>
        /// Forwards to the icon handler so a click anywhere on the bordered panel around the icon
        /// also toggles the lock.
        /// </summary>
        private void panel1_Click(object sender, EventArgs e)
        {
            lockIcon_Click(sender, e);
        }
        #endregion


        #region Windows Forms Designer Section

        /// <summary>
        /// components owns the tooltip, so disposing it also releases the tooltip.
        /// </summary>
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

            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelAssignmentEditor));
            this.channelNoLabel = new System.Windows.Forms.Label();
            this.lockIcon = new System.Windows.Forms.PictureBox();
            this.staticWireEditor = new System.Windows.Forms.Label();
            this.ttip = new System.Windows.Forms.ToolTip(this.components);
            this.labelPanel = new System.Windows.Forms.Panel();
            this.cellModelEditor1 = new global::BindableTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.lockIcon)).BeginInit();
            this.labelPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // channelNoLabel
            // 
            resources.ApplyResources(this.channelNoLabel, "channelNoLabel");
            this.channelNoLabel.Name = "channelNoLabel";
            // 
            // lockIcon
            // 
            resources.ApplyResources(this.lockIcon, "lockIcon");
            this.lockIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lockIcon.Image = global::ImageResources.ImageResource23();
            this.lockIcon.Name = "lockIcon";
            this.lockIcon.TabStop = false;
            this.lockIcon.Click += new System.EventHandler(this.lockIcon_Click);
            // 
            // staticWireEditor
            // 
            resources.ApplyResources(this.staticWireEditor, "staticWireEditor");
            this.staticWireEditor.Name = "staticWireEditor";
            // 
            // labelPanel
            // 
            this.labelPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelPanel.Controls.Add(this.lockIcon);
            this.labelPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.labelPanel, "labelPanel");
            this.labelPanel.Name = "labelPanel";
            this.labelPanel.Click += new System.EventHandler(this.panel1_Click);
            // 
            // cellModelEditor1
            // 
            resources.ApplyResources(this.cellModelEditor1, "cellModelEditor1");
            this.cellModelEditor1.Name = "cellModelEditor1";
            this.cellModelEditor1.onLeave(new System.Action(this.cellModelEditor1_Leave));
            this.cellModelEditor1.Enter += (_, _2) => { if (keepSelectedOnEnter) { this.cellModelEditor1.SelectAll(); } };
            this.cellModelEditor1.MouseDown += (_, _2) => { if(keepSelectedOnEnter) { this.cellModelEditor1.SelectAll(); } };
            // 
            // ChannelAssignmentEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelPanel);
            this.Controls.Add(this.staticWireEditor);
            this.Controls.Add(this.cellModelEditor1);
            this.Controls.Add(this.channelNoLabel);
            this.Name = "ChannelAssignmentEditor";
            ((System.ComponentModel.ISupportInitialize)(this.lockIcon)).EndInit();
            this.labelPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        System.ComponentModel.IContainer components;
        System.Windows.Forms.Label channelNoLabel;
        global::BindableTextBox cellModelEditor1;
        System.Windows.Forms.PictureBox lockIcon;
        System.Windows.Forms.ToolTip ttip;
        System.Windows.Forms.Label staticWireEditor;
        System.Windows.Forms.Panel labelPanel;

        #endregion
        
        /// <summary>
        /// Registers this editor for properties of type ChannelAssignment.
        /// </summary>
        public sealed class Attribute : ZalraLix.UI.GenericUI.GenericEditorMutableAttribute
        {
            public Attribute()
                : base(typeof(ZalraLix.Export.ChannelAssignment))
            {
            }
            
            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
            protected override IMutableEditControl CreateEditor_internal(CreateControlParams parmesan)
            {
                // The cue entry of the property bag must hold an AdapterHost; the cast throws
                // otherwise.
                ZalraLix.Export.FiringSystemInformationToGUIAdapter a = ((global::AdapterHost)parmesan.propertyBag[GenericUI.GenericEditor.propertyBagKeyData_Cue]).GetAdapter();
                var editor = new ChannelAssignmentEditor(a);
                return editor;
            }


        }
        
        
    }
}
