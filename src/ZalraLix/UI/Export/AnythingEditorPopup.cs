/*
 * Shows an editor control inside the OK/Cancel popup and blocks an OK close until the content
 * validates. ChangeBindingTo wraps a settings object in an AnythingEditor, passes it to
 * SetContents, which switches the form to a resizable border and puts the editor in ContentPanel,
 * then focuses the editor's chosen control. When the form closes with an OK result, OnClosing
 * checks the IValidatingControl children of ContentPanel and cancels the close on failure. After
 * closing, the form's controls are cleared.
 */
using MyPropertyBag = ZalraLixShared.GenericUI.MyPropertyBag;

namespace ZalraLix.UI.Export
{
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq.Bridge;
using System.Windows.Forms;

    public class AnythingEditorPopup : ZalraLixPopupOKCancel, IDisposable {
        private AnythingEditor ae;
        private System.ComponentModel.IContainer components;
        public bool AllowCancel {set {cancelButton.Visible = value;}}
        
        public AnythingEditorPopup() {
            Size = MinimumSize;
            InitializeComponent();
            
            this.FormBorderStyle = FormBorderStyle.None;
            
            // The base constructor and this class's InitializeComponent have already placed the
            // buttons, so this moves them up 10 pixels, e.g. okButton goes from (298, 318) to
            // (298, 308).
            int upShiftSize = 10; //To make space for bottom border
            okButton.Location = new Point(okButton.Location.X, okButton.Location.Y - upShiftSize);
            cancelButton.Location = new Point(cancelButton.Location.X, cancelButton.Location.Y - upShiftSize);
        }
        
        public void SetContents(Control control) {
            // The constructor starts borderless; once content is set, the user can resize the
            // form.
            this.FormBorderStyle = FormBorderStyle.Sizable;
            ContentPanel.BorderStyle = BorderStyle.None;
            ContentPanel.Controls.ClearAndDispose();
            ContentPanel.Controls.Add(control);
        }

        public void ChangeBindingTo(object settings, string context = "", MyPropertyBag customInitInfo = null) {
            ae = new AnythingEditor(settings, context, false, customInitInfo) {Dock = DockStyle.Fill};
            SetContents(ae);
            // Focus is set only when the editor names a control to focus.
            if (ae.controlToAutofocus != null) {
                this.ActiveControl = ae.controlToAutofocus;
            }
        }

        protected override void OnClosing(CancelEventArgs e) {
            var errorMessages = new List<string>();
            //If data fails to validate, don't close the form
            if(this.DialogResult == DialogResult.OK) {
                // All stops at the first control that fails, so errorMessages only holds messages
                // from controls checked up to that point.
                if(!ContentPanel.Controls.OfType<ZalraLixShared.UI.IValidatingControl>().All(ivc => ivc.CheckValid(errorMessages))) {
                    if(errorMessages.Any())
                        MessageBox.Show(errorMessages.ToStringList(Environment.NewLine), L.Loc("Invalid_Input"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        MessageBox.Show(L.Loc("Invalid_Input"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Cancelling keeps the popup open so the user can correct the input.
                    e.Cancel = true;
                }
            }
            
            base.OnClosing(e);
        }
        
        protected override void OnClosed(EventArgs e) {
            Controls.ClearAndDispose();
        }
        
        protected override void Dispose(bool disposing) {
            if( disposing ) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            SuspendLayout();
            
            this.cancelButton.Location = new System.Drawing.Point(197, 318);
            this.ContentPanel.Size = new System.Drawing.Size(360, 292);
            this.okButton.Location = new System.Drawing.Point(298, 318);
            this.ClientSize = new System.Drawing.Size(382, 353);
            this.Name = "AnythingEditorPopup";
            ResumeLayout(false);
        }
    }
}
