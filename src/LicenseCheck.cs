using System.Threading;

/// <summary>
/// Verifies the stored key in the background while the program starts.
/// </summary>
internal static class LicenseCheck
{
	private static Thread verification;
	private static bool registered;

	public static void StartVerificationThread()
	{
		verification = new Thread(() => registered = nf.tkd());
		verification.IsBackground = true;
		verification.Start();
	}

	public static bool IsRegistered()
	{
		if (verification != null)
		{
			verification.Join();
		}
		return registered;
	}

	/// <summary>
	/// The version the key was verified for, or an empty string when it was not.
	/// </summary>
	public static string GetVerifiedVersion()
	{
		return IsRegistered() ? nf.tju() : string.Empty;
	}

	/// <summary>
	/// Tells the user that the stored key did not verify; the program goes on as a trial.
	/// </summary>
	public static void ShowPopupAndCloseIfNecessary()
	{
		if (!IsRegistered())
		{
			Dialogs.ShowWarning(ZalraLix.L.Loc("The license key could not be verified."), null);
		}
	}
}
