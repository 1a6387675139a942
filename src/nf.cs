using PyroSoundLib;

/// <summary>
/// The registered state and the product version that the update check sends.
/// </summary>
internal static class nf
{
	/// <summary>
	/// True only when the key in the key file verifies.
	/// </summary>
	internal static bool tkd()
	{
		try
		{
			return ActivationForm.IsValidKey(PyroSoundEngine.read(ZalraLix.GlobalSettings.GetInstance().ErrorFile));
		}
		catch (System.NullReferenceException)
		{
			// The key tables are not there to verify against, so no key verifies.
			return false;
		}
	}

	internal static string tju()
	{
		return typeof(nf).Assembly.GetName().Version.ToString();
	}
}
