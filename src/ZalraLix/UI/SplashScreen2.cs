using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.UI
{
	/// <summary>
	/// The picture shown while the program starts. It runs its own message loop on its own thread;
	/// a click on it opens the guide. FadeOutAndClose must be called on that thread.
	/// </summary>
	public class SplashScreen2 : Form
	{
		private const double FadeStep = 0.1;
		private readonly Action openGuide;
		private PictureBox pictureBox;
		private Timer fadeTimer;

		public SplashScreen2(Action openGuide, Image image)
		{
			this.openGuide = openGuide;
			InitializeComponent();
			pictureBox.Image = image;
			if (image != null)
			{
				ClientSize = image.Size;
			}
		}

		/// <summary>
		/// Lowers the opacity step by step and closes the window when it is gone.
		/// </summary>
		public void FadeOutAndClose()
		{
			fadeTimer.Start();
		}

		private void OnFadeTick(object sender, EventArgs e)
		{
			if (Opacity > FadeStep)
			{
				Opacity -= FadeStep;
				return;
			}
			fadeTimer.Stop();
			Close();
		}

		private void OnPictureClick(object sender, EventArgs e)
		{
			if (openGuide != null)
			{
				openGuide();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				fadeTimer.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			pictureBox = new PictureBox();
			fadeTimer = new Timer();
			SuspendLayout();
			pictureBox.Dock = DockStyle.Fill;
			pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			pictureBox.Cursor = Cursors.Hand;
			pictureBox.Click += OnPictureClick;
			fadeTimer.Interval = 30;
			fadeTimer.Tick += OnFadeTick;
			ClientSize = new Size(400, 300);
			Controls.Add(pictureBox);
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			TopMost = true;
			ResumeLayout(false);
		}
	}
}
