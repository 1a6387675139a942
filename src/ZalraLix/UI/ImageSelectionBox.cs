using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ZalraLix.UI
{
    /// <summary>
    /// Shows an image; clicking it lets the user pick another image file, which is then shown
    /// and passed to NewImageSelected.
    /// </summary>
    public class ImageSelectionBox : PictureBox
    {
        public event Action<Image> NewImageSelected;

        public ImageSelectionBox()
        {
            SizeMode = PictureBoxSizeMode.Zoom;
            Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Shows the image stored at path, or nothing if there is no such file.
        /// </summary>
        public void SetImage(string path)
        {
            ShowImage(File.Exists(path) ? LoadCopy(path) : null);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "*.png;*.jpg;*.jpeg;*.bmp;*.gif|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;

                Image image;
                try
                {
                    image = LoadCopy(dialog.FileName);
                }
                catch (ArgumentException ex)
                {
                    // Not an image file.
                    Dialogs.ShowError(ex.Message, null);
                    return;
                }
                ShowImage(image);
                if (NewImageSelected != null)
                    NewImageSelected(image);
            }
        }

        /// <summary>
        /// Loads a copy, so the file stays unlocked and can be replaced while it is shown.
        /// </summary>
        private static Image LoadCopy(string path)
        {
            using (var stream = File.OpenRead(path))
            using (var image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        private void ShowImage(Image image)
        {
            Image old = Image;
            Image = image;
            if (old != null)
                old.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ShowImage(null);
            base.Dispose(disposing);
        }
    }
}
