/*
 * Shows a message after an error and lets the user either close without sending or send a report
 * built from the exception, the memory stats captured at the time of the error, and the two
 * comment boxes. The constructor stores the exception and stats and builds the controls from
 * resources, then sets the title and message text. The report is built only by the OK button's
 * send path and by the link label's raw-info viewer. Both use whatever has been typed so far. A
 * static flag, shared by every instance, records whether an error form is open.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalraLix;
using ZalraLixShared;

namespace ZalraLix.UI
{
    public class ErrorReportingForm : Form
    {
        private Exception exc;
        private MemoryStats memoryStatsAtTimeOfError;
        /// <summary>
        /// Shared by all instances. It is set when any instance is shown and cleared when any
        /// instance closes.
        /// </summary>
        static bool anyInstanceOpen;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "ZalraLix.UI.DisableIdleLoopForForm")]
        public ErrorReportingForm(string humanReadableMessage, Exception exc, ZalraLixShared.MemoryStats memoryStatsAtTimeOfError, string titleTextOverride = "")
        {
            // The tracker is created for its effect on this form and is not kept in a field.
            new FormTracker(this);

            this.exc = exc; 
            this.memoryStatsAtTimeOfError=memoryStatsAtTimeOfError;
            // InitializeComponent creates the message label and applies the resource title, so
            // both overrides below must come after it.
            InitializeComponent();

            // A null or empty override keeps the title from the resources.
            if (!titleTextOverride.IsNullOrEmpty())
            {
                Text = titleTextOverride;
            }

            // An empty message is replaced by a generic one.
            if (humanReadableMessage.Length>0)
            {
                this.humanReadableMessage.Text = humanReadableMessage;
            }
            else
            {
                this.humanReadableMessage.Text = "The ZalraLix application encountered an error.";
            }
        }

        public static bool AnyInstanceOpen
        {
            get
            {
                return anyInstanceOpen;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The flag is not a count. With two forms open, closing either one sets it to false.
            anyInstanceOpen = true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            anyInstanceOpen = false;
        }

        /// <summary>
        /// The report is built fresh on each call, so it includes whatever the user has typed so
        /// far. The link label uses it to show exactly what would be sent.
        /// </summary>
        private ExceptionReport GetExceptionReport()
        {
            return Dialogs.GenerateReport(exc, memoryStatsAtTimeOfError, this.whatDidYouDo.Text, this.uploadComment.Text);
        }

        /// <summary>
        /// With do-not-send chosen the form just closes. Otherwise it closes only after a
        /// successful send. On failure it stays open, and a second dialog points the user to the
        /// config folder for a manual upload.
        /// </summary>
        private void okayButton_Click(object sender, EventArgs e)
        {
            // sendReport starts checked in InitializeComponent, so pressing OK without changing
            // anything sends the report.
            if (doNotSend.Checked)
            {
                Close();
                return;
            }
            try
            {
                // If sending throws, the Close call below is skipped, and the form stays open for
                // another try.
                ErrorReporter.SendErrorReport(GetExceptionReport());
                Close();
            }
            catch (Exception sendExc)
            {
                // The send error is logged rather than rethrown, so the user still gets the
                // fallback message.
                Dialogs.LogAndIgnore(sendExc);
                Dialogs.ReportToServerAndShowUIWithoutSending
                ("ZalraLix was unable to send the report to the server.  This may be caused by a firewall or antivirus configuration. Please look in the folder "+GlobalSettings.ConfigSubfolder+" for the error report and manually upload it.", null);
            }
        }

        /// <summary>
        /// Several controls are looked up in the resources under keys unlike their field names, for
        /// example doNotSend under "doNotSendRadio". The keys passed to ApplyResources must match
        /// the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorReportingForm));
            this.shouldZalraLixSendMessageLabel = new System.Windows.Forms.Label();
            this.sendReport = new System.Windows.Forms.RadioButton();
            this.doNotSend = new System.Windows.Forms.RadioButton();
            this.whatDidYouDo = new System.Windows.Forms.TextBox();
            this.radioButtonLabel = new System.Windows.Forms.Label();
            this.okayButton = new System.Windows.Forms.Button();
            this.messagesType = new System.Windows.Forms.GroupBox();
            this.whatDidYouDoLabel = new System.Windows.Forms.Label();
            this.uploadComment = new System.Windows.Forms.TextBox();
            this.humanReadableMessage = new System.Windows.Forms.Label();
            linkLabel = new System.Windows.Forms.LinkLabel();
            this.messagesType.SuspendLayout();
            this.SuspendLayout();
            // 
            // shouldZalraLixSendMessageLabel
            // 
            resources.ApplyResources(this.shouldZalraLixSendMessageLabel, "shouldZalraLixSendMessageLabel");
            this.shouldZalraLixSendMessageLabel.Name = "shouldZalraLixSendMessageLabel";
            // 
            // sendReport
            // 
            resources.ApplyResources(this.sendReport, "sendReport");
            this.sendReport.Checked = true;
            this.sendReport.Name = "sendReport";
            this.sendReport.TabStop = true;
            this.sendReport.UseVisualStyleBackColor = true;
            // 
            // doNotSendRadio
            // 
            resources.ApplyResources(this.doNotSend, "doNotSendRadio");
            this.doNotSend.Name = "doNotSendRadio";
            this.doNotSend.UseVisualStyleBackColor = true;
            // 
            // whatDidYouDoCommentBox
            // 
            resources.ApplyResources(this.whatDidYouDo, "whatDidYouDoCommentBox");
            this.whatDidYouDo.Name = "whatDidYouDoCommentBox";
            // 
            // optionalCommentRadioButtonLabel
            // 
            resources.ApplyResources(this.radioButtonLabel, "optionalCommentRadioButtonLabel");
            this.radioButtonLabel.Name = "optionalCommentRadioButtonLabel";
            // 
            // okayButton
            // 
            resources.ApplyResources(this.okayButton, "okayButton");
            this.okayButton.Name = "okayButton";
            this.okayButton.UseVisualStyleBackColor = true;
            this.okayButton.Click += new System.EventHandler(this.okayButton_Click);
            // 
            // againsltMessagesTypeLAbel
            // 
            resources.ApplyResources(this.messagesType, "againsltMessagesTypeLAbel");
            this.messagesType.Controls.Add(this.whatDidYouDoLabel);
            this.messagesType.Controls.Add(this.uploadComment);
            this.messagesType.Controls.Add(this.whatDidYouDo);
            this.messagesType.Controls.Add(this.shouldZalraLixSendMessageLabel);
            this.messagesType.Controls.Add(this.sendReport);
            this.messagesType.Controls.Add(this.radioButtonLabel);
            this.messagesType.Controls.Add(this.doNotSend);
            this.messagesType.Name = "againsltMessagesTypeLAbel";
            this.messagesType.TabStop = false;
            // 
            // whatDidYouDoLabel
            // 
            resources.ApplyResources(this.whatDidYouDoLabel, "whatDidYouDoLabel");
            this.whatDidYouDoLabel.Name = "whatDidYouDoLabel";
            // 
            // uploadComment
            // 
            this.uploadComment.AcceptsReturn = true;
            this.uploadComment.AcceptsTab = true;
            resources.ApplyResources(this.uploadComment, "uploadComment");
            this.uploadComment.Name = "uploadComment";
            // 
            // humanReadableMessage
            // 
            resources.ApplyResources(this.humanReadableMessage, "humanReadableMessage");
            this.humanReadableMessage.Name = "humanReadableMessage";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(linkLabel, "linkLabel1");
            linkLabel.Name = "linkLabel1";
            linkLabel.TabStop = true;
            linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler
            ((a,b) =>
            {
                using (var output = new LogOutput("", "Raw error info, in case you want it (nothing will be sent unless you approve):"+Environment.NewLine+Environment.NewLine+GetExceptionReport().GetXML()))
                {
                    output.ShowDialog();
                }
            });
            // 
            // ErrorReportingForm
            // 
            this.AcceptButton = this.okayButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(linkLabel);
            this.Controls.Add(this.humanReadableMessage);
            this.Controls.Add(this.messagesType);
            this.Controls.Add(this.okayButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "ErrorReportingForm";
            this.messagesType.ResumeLayout(false);
            this.messagesType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.RadioButton sendReport;
        private System.Windows.Forms.RadioButton doNotSend;
        private System.Windows.Forms.TextBox whatDidYouDo;
        private System.Windows.Forms.Label radioButtonLabel;
        private System.Windows.Forms.Button okayButton;
        private System.Windows.Forms.GroupBox messagesType;
        private System.Windows.Forms.TextBox uploadComment;
        private System.Windows.Forms.Label humanReadableMessage;
        public System.Windows.Forms.Label shouldZalraLixSendMessageLabel;
        public System.Windows.Forms.Label whatDidYouDoLabel;
        private LinkLabel linkLabel;
    }
}
