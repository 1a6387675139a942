using System.Windows.Forms;

/// <summary>
/// Loading bar without a percentage, running as a marquee
/// </summary>
internal sealed class WaitDialog : ZalraLix.UI.GenericUI.LoadingBAr
{
	public WaitDialog(string message)
		: base(message)
	{
		// The marquee has no measured progress, so no percentage is shown.
		ShowPercentage = false;
		SetProgress(0f);
		Style = ProgressBarStyle.Marquee;
	}
}
