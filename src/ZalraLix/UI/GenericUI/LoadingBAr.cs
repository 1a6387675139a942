using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ZalraLix.UI.GenericUI
{
	/// <summary>
	/// Progress dialog: a message above a progress bar with the percentage beside it. It runs as a
	/// modal dialog, on a thread of its own while the caller works, or shows itself once a task
	/// reporting progress has run for a while. SetProgress and CloseInvoke may be called from any
	/// thread.
	/// </summary>
	public class LoadingBAr : Form
	{
		private const int margin = 12;

		private readonly IContainer components = new Container();
		private readonly Label messageLabel;
		private readonly ProgressBar progressBar;
		private readonly Label percentageLabel;
		private readonly Stopwatch sinceCreation = Stopwatch.StartNew();
		private readonly ManualResetEvent shownEvent = new ManualResetEvent(false);

		/// <summary>
		/// The thread ShowInSeparateThread started; null otherwise.
		/// </summary>
		private Thread ownThread;
		private bool allowUserClose;
		private bool closingByCode;
		private bool cleanedUp;

		/// <summary>
		/// Ticks every 100 ms while the dialog is shown, for callers that poll their work from it.
		/// </summary>
		public readonly System.Windows.Forms.Timer userTimer;

		public LoadingBAr(string message)
		{
			SuspendLayout();
			messageLabel = new Label();
			messageLabel.AutoSize = true;
			messageLabel.MaximumSize = new Size(336, 0);
			messageLabel.Text = message;

			progressBar = new ProgressBar();
			progressBar.Minimum = 0;
			progressBar.Maximum = 100;
			progressBar.Size = new Size(290, 23);

			percentageLabel = new Label();
			percentageLabel.AutoSize = true;
			percentageLabel.Text = "0%";

			userTimer = new System.Windows.Forms.Timer(components);
			userTimer.Interval = 100;

			Controls.Add(messageLabel);
			Controls.Add(progressBar);
			Controls.Add(percentageLabel);

			Text = "";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			MaximizeBox = false;
			MinimizeBox = false;
			ControlBox = false;
			ShowOnProgressChangedIfMoreThanXSecondsElapsed = -1f;
			ClientSize = new Size(360, 80);
			ResumeLayout(false);
		}

		/// <summary>
		/// Whether the user may close the dialog; false hides the close box. Off by default.
		/// </summary>
		public bool AllowUserClose
		{
			get { return allowUserClose; }
			set
			{
				allowUserClose = value;
				ControlBox = value;
			}
		}

		public bool ShowPercentage
		{
			get { return percentageLabel.Visible; }
			set { percentageLabel.Visible = value; }
		}

		public ProgressBarStyle Style
		{
			get { return progressBar.Style; }
			set { progressBar.Style = value; }
		}

		/// <summary>
		/// When zero or more, a dialog not yet shown shows itself (without blocking) at the first
		/// SetProgress after this many seconds since it was created; negative, the default, never.
		/// </summary>
		public float ShowOnProgressChangedIfMoreThanXSecondsElapsed { get; set; }

		/// <param name="progress">0 to 1; values outside are clamped.</param>
		public void SetProgress(float progress)
		{
			if (IsDisposed)
			{
				return;
			}
			if (InvokeRequired)
			{
				try
				{
					BeginInvoke(new Action<float>(SetProgress), progress);
				}
				catch (InvalidOperationException)
				{
					// The dialog's thread has just closed it.
				}
				return;
			}

			if (float.IsNaN(progress))
			{
				progress = 0f;
			}
			int percent = (int)Math.Round(Math.Max(0f, Math.Min(1f, progress)) * 100f);
			progressBar.Value = percent;
			percentageLabel.Text = percent + "%";

			if (!Visible && ShowOnProgressChangedIfMoreThanXSecondsElapsed >= 0f &&
				sinceCreation.Elapsed.TotalSeconds > ShowOnProgressChangedIfMoreThanXSecondsElapsed)
			{
				Show();
			}
			// Without a thread of its own the dialog shares the caller's busy thread, so it is
			// painted right away.
			if (Visible && ownThread == null)
			{
				Refresh();
			}
		}

		/// <summary>
		/// Shows the dialog on a new thread and returns once it is on screen.
		/// </summary>
		public void ShowInSeparateThread()
		{
			// Without an owner the window could end up behind the main window.
			TopMost = true;
			ownThread = new Thread(() => Application.Run(this));
			ownThread.IsBackground = true;
			ownThread.SetApartmentState(ApartmentState.STA);
			ownThread.Start();
			shownEvent.WaitOne(5000);
		}

		/// <summary>
		/// Closes the dialog from any thread.
		/// </summary>
		public void CloseInvoke()
		{
			closingByCode = true;
			if (IsDisposed)
			{
				return;
			}
			if (InvokeRequired)
			{
				try
				{
					BeginInvoke(new MethodInvoker(Close));
				}
				catch (InvalidOperationException)
				{
					// The dialog's thread has just closed it.
				}
			}
			else
			{
				Close();
			}
		}

		/// <summary>
		/// Replaces the message from any thread; the dialog is laid out again for the new text.
		/// </summary>
		public void SetTextInvoke(string message)
		{
			if (IsDisposed)
			{
				return;
			}
			if (InvokeRequired)
			{
				try
				{
					BeginInvoke(new Action<string>(SetTextInvoke), message);
				}
				catch (InvalidOperationException)
				{
					// The dialog's thread has just closed it.
				}
				return;
			}

			messageLabel.Text = message;
			if (IsHandleCreated)
			{
				ArrangeControls();
			}
			if (Visible && ownThread == null)
			{
				Refresh();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ArrangeControls();
		}

		/// <summary>
		/// The progress bar goes below the message, and the dialog's height follows.
		/// </summary>
		private void ArrangeControls()
		{
			messageLabel.Location = new Point(margin, margin);
			int y = messageLabel.Text.Length > 0 ? messageLabel.Bottom + 8 : margin;
			progressBar.Location = new Point(margin, y);
			percentageLabel.Location = new Point(progressBar.Right + 6, y + (progressBar.Height - percentageLabel.Height) / 2);
			ClientSize = new Size(360, progressBar.Bottom + margin);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			userTimer.Start();
			shownEvent.Set();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing && !allowUserClose && !closingByCode)
			{
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			userTimer.Stop();
			base.OnFormClosed(e);
		}

		/// <summary>
		/// A dialog running on its own thread is closed there first, and its thread is waited for.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !cleanedUp)
			{
				cleanedUp = true;
				Thread thread = ownThread;
				if (thread != null && thread != Thread.CurrentThread && thread.IsAlive)
				{
					CloseInvoke();
					thread.Join(5000);
				}
				userTimer.Stop();
				components.Dispose();
				shownEvent.Close();
			}
			base.Dispose(disposing);
		}
	}
}
