/*
 * Base popup with an OK button, a Cancel button and a public ContentPanel for derived forms to
 * fill, laid out from resources. Each button raises its event and then sets DialogResult, so
 * subscribers run before the form starts to close. The Enter and Escape keys trigger the same
 * handlers.
 */
namespace ZalraLix.UI
{
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq.Bridge;
using System.Windows.Forms;
using ZalraLixShared.GenericUI;
using MyPropertyBag = ZalraLixShared.GenericUI.MyPropertyBag;
using Object = System.Object;

    public class ZalraLixPopupOKCancel : ZalraLixPopup {
        protected System.Windows.Forms.Button cancelButton;
        public System.Windows.Forms.Panel ContentPanel;
        protected System.Windows.Forms.Button okButton;
        
        public event Action OKPress;

        public event Action CancelPress;
        
        public ZalraLixPopupOKCancel()
        {
            this.InitializeComponent();
        }
        
        private void InitializeComponent()
        {
            var resourceManager = new System.ComponentModel.ComponentResourceManager(typeof (ZalraLixPopupOKCancel));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.ContentPanel = new System.Windows.Forms.Panel();
            SuspendLayout();
            resourceManager.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += okButton_Click;
            resourceManager.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += cancelButton_Click;
            resourceManager.ApplyResources(this.ContentPanel, "ContentPanel");
            this.ContentPanel.Name = "ContentPanel";
            this.AcceptButton = this.okButton;
            resourceManager.ApplyResources(this, "$this");
            this.CancelButton = this.cancelButton;
            Controls.Add(this.ContentPanel);
            Controls.Add(this.cancelButton);
            Controls.Add(this.okButton);
            Name = "ZalraLixPopupOKCancel";
            ShowIcon = false;
            ShowInTaskbar = false;
            ResumeLayout(false);
        }
        
        private void okButton_Click(Object sender, EventArgs e)
        {
            // OKPress is raised before DialogResult is set, so the close happens only after
            // handlers return.
            OKPress.Fire();
            DialogResult = DialogResult.OK;
        }
        
        private void cancelButton_Click(Object sender, EventArgs e)
        {
            CancelPress.Fire();
            DialogResult = DialogResult.Cancel;
        }
    }
}
