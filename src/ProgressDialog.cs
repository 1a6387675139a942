using System.Windows.Forms;

/// <summary>
/// Progress bar of one asynchronous transfer of an HttpTransfer. It closes itself once the transfer
/// has completed; the user may close it earlier, which cancels the transfer.
/// </summary>
internal sealed class ProgressDialog : ZalraLix.UI.GenericUI.LoadingBAr
{
	internal enum TransferKind
	{
		DownloadFile,
		UploadFile
	}

	private readonly HttpTransfer transfer;
	/// <summary>
	/// Set by the completion event, which may come on another thread when the caller has no
	/// message loop; the timer closes the dialog on its own thread then.
	/// </summary>
	private volatile bool completed;
	private bool cancelled;

	/// <summary>
	/// Attach before the transfer starts, so that no progress or completion is missed.
	/// </summary>
	public ProgressDialog(HttpTransfer transfer, string message, TransferKind kind)
		: base(message)
	{
		this.transfer = transfer;
		AllowUserClose = true;
		if (kind == TransferKind.DownloadFile)
		{
			transfer.DownloadProgressChanged += (sender, e) => SetProgress(Fraction(e.BytesReceived, e.TotalBytesToReceive));
			transfer.DownloadFileCompleted += (sender, e) => OnTransferCompleted();
		}
		else
		{
			transfer.UploadProgressChanged += (sender, e) => SetProgress(Fraction(e.BytesSent, e.TotalBytesToSend));
			transfer.UploadFileCompleted += (sender, e) => OnTransferCompleted();
		}
		userTimer.Tick += (sender, e) =>
		{
			if (completed)
			{
				CloseInvoke();
			}
		};
	}

	/// <summary>
	/// Whether the user closed the dialog before the transfer completed.
	/// </summary>
	public bool Cancelled
	{
		get { return cancelled; }
	}

	/// <summary>
	/// Shows the dialog until the transfer has completed or the user has closed it.
	/// </summary>
	public void RunModal()
	{
		if (!completed)
		{
			ShowDialog();
		}
	}

	/// <summary>
	/// A dialog not yet on screen is left to the timer: closing it now would dispose it.
	/// </summary>
	private void OnTransferCompleted()
	{
		completed = true;
		if (IsHandleCreated)
		{
			CloseInvoke();
		}
	}

	/// <summary>
	/// An unknown total (-1) shows no progress.
	/// </summary>
	private static float Fraction(long done, long total)
	{
		return total > 0 ? (float)done / total : 0f;
	}

	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		base.OnFormClosing(e);
		if (!e.Cancel && !completed)
		{
			cancelled = true;
			transfer.CancelAsync();
		}
	}
}
