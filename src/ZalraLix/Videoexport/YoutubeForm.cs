using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.Videoexport
{
    /// <summary>
    /// Asks for the title and description of a video before it is uploaded to YouTube. OK is
    /// enabled once the title is not empty.
    /// </summary>
    public class YoutubeForm : Form
    {
        private readonly TextBox titleBox;
        private readonly TextBox descriptionBox;
        private readonly Button okButton;

        public YoutubeForm()
        {
            SuspendLayout();
            var titleLabel = new Label();
            titleLabel.AutoSize = true;
            titleLabel.Location = new Point(12, 12);
            titleLabel.Text = L.Loc("Video Title");

            titleBox = new TextBox();
            titleBox.Location = new Point(12, 30);
            titleBox.Size = new Size(376, 20);
            // A title of only spaces keeps OK disabled. The handler uses okButton, which is
            // created below. It runs only on later text changes, and setting the title's text
            // before okButton exists would throw.
            titleBox.TextChanged += (sender, e) => okButton.Enabled = titleBox.Text.Trim().Length > 0;

            var descriptionLabel = new Label();
            descriptionLabel.AutoSize = true;
            descriptionLabel.Location = new Point(12, 60);
            descriptionLabel.Text = L.Loc("Video Description");

            descriptionBox = new TextBox();
            descriptionBox.Location = new Point(12, 78);
            descriptionBox.Size = new Size(376, 100);
            descriptionBox.Multiline = true;
            // Enter in the description starts a new line rather than pressing OK.
            descriptionBox.AcceptsReturn = true;
            descriptionBox.ScrollBars = ScrollBars.Vertical;

            okButton = new Button();
            okButton.Location = new Point(232, 190);
            okButton.Size = new Size(75, 23);
            okButton.Text = L.Loc("OK");
            okButton.DialogResult = DialogResult.OK;
            // Disabled at first because the title starts empty.
            okButton.Enabled = false;

            var cancelButton = new Button();
            cancelButton.Location = new Point(313, 190);
            cancelButton.Size = new Size(75, 23);
            cancelButton.Text = L.Loc("Cancel");
            cancelButton.DialogResult = DialogResult.Cancel;

            Controls.Add(titleLabel);
            Controls.Add(titleBox);
            Controls.Add(descriptionLabel);
            Controls.Add(descriptionBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(400, 225);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = L.Loc("Upload to YouTube");
            ResumeLayout(false);
            PerformLayout();
        }

        public string Title
        {
            // Returned as typed, with any surrounding spaces.
            get { return titleBox.Text; }
        }

        public string Description
        {
            get { return descriptionBox.Text; }
        }
    }
}
