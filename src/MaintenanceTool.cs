using System;
using System.IO;
using ZalraLix;

/// <summary>
/// Maintenance run from the command line: it removes the thumbnail cache, which the program then
/// builds again from the effects. The caller has reset the licence key before.
/// </summary>
static class MaintenanceTool
{
	internal static void Run()
	{
		try
		{
			if (File.Exists(GlobalSettings.SharedCachePath))
			{
				File.Delete(GlobalSettings.SharedCachePath);
			}
			Dialogs.Log.Write("MaintenanceTool: " + GlobalSettings.SharedCachePath);
		}
		catch (IOException e)
		{
			Dialogs.LogAndIgnore(e);
		}
		catch (UnauthorizedAccessException e)
		{
			Dialogs.LogAndIgnore(e);
		}
	}
}
