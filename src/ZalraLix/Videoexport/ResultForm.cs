using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.Videoexport
{
    /// <summary>
    /// Shows the address of a video that has just been uploaded, in a box it can be copied from.
    /// </summary>
    public class ResultForm : Form
    {
        public ResultForm(string url)
        {
            SuspendLayout();
            var label = new Label();
            label.AutoSize = true;
            label.Location = new Point(12, 12);
            label.Text = L.Loc("Upload was successful! The video is at:");

            var urlBox = new TextBox();
            urlBox.Location = new Point(12, 32);
            urlBox.Size = new Size(376, 20);
            // Read-only, so the address can be selected and copied but not changed.
            urlBox.ReadOnly = true;
            urlBox.Text = url;

            var okButton = new Button();
            okButton.Location = new Point(313, 64);
            okButton.Size = new Size(75, 23);
            okButton.Text = L.Loc("OK");
            okButton.DialogResult = DialogResult.OK;

            Controls.Add(label);
            Controls.Add(urlBox);
            Controls.Add(okButton);
            // OK serves as both accept and cancel button, so Enter and Esc both close the form
            // with DialogResult.OK.
            AcceptButton = okButton;
            CancelButton = okButton;
            ClientSize = new Size(400, 99);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // Centering on the parent applies when the form is shown with an owner, as by
            // ShowDialog(owner).
            StartPosition = FormStartPosition.CenterParent;
            Text = L.Loc("Upload to YouTube");
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
