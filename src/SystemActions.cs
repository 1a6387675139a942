using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SlimDX;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;

/// <summary>
/// Opens folders, files and web pages with the system's opener (Process.Start), and the help for
/// a limit of the unregistered version. The web pages are pages of the product's site, the address
/// the program shows in its watermark; each address goes through L, so a translation can point to
/// a page in its own language.
/// </summary>
internal static class SystemActions
{
	internal enum HelpKind
	{
		LimitedVersion = 0,
	}

	private const string HomePage = "http://www.pyro-show.example/";

	/// <summary>
	/// Opens a folder, file or web address. A path that is neither rooted nor an address is taken
	/// as a folder in My Documents, as the config folder names are. A failure is shown when
	/// showErrors is set and only logged otherwise.
	/// </summary>
	public static void OpenPath(string path, bool showErrors)
	{
		Uri uri;
		if (!Uri.TryCreate(path, UriKind.Absolute, out uri) && !Path.IsPathRooted(path))
		{
			path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), path);
		}
		try
		{
			Process.Start(path);
		}
		catch (Exception e)
		{
			if (!(e is Win32Exception || e is FileNotFoundException || e is InvalidOperationException))
			{
				throw;
			}
			if (showErrors)
			{
				Dialogs.ShowError(path + Environment.NewLine + e.Message, null);
			}
			else
			{
				Dialogs.LogAndIgnore(e);
			}
		}
	}

	public static void OpenLink(string address)
	{
		OpenPath(address, true);
	}

	/// <summary>
	/// Opens a file the program has just written, such as an exported report.
	/// </summary>
	public static void OpenTarget(string file)
	{
		OpenPath(file, true);
	}

	/// <summary>
	/// Hands the address to the system's opener.
	/// </summary>
	public static void OpenWithArgument(string address)
	{
		OpenPath(address, true);
	}

	/// <summary>
	/// Opens the user's folder of the current mode (normal or portable).
	/// </summary>
	public static void OpenFolderByMode()
	{
		OpenPath(GlobalSettings.GetModeSuffix(), true);
	}

	private static void OpenPage(string page)
	{
		OpenPath(L.Loc(HomePage + page), true);
	}

	public static void OpenHomePage()
	{
		OpenPage(string.Empty);
	}

	public static void OpenHelp()
	{
		OpenPage("help");
	}

	public static void OpenForum()
	{
		OpenPage("forum");
	}

	public static void OpenAboutPage()
	{
		OpenPage("about");
	}

	public static void OpenSupportPage()
	{
		OpenPage("support");
	}

	public static void OpenLocalizedGuide()
	{
		OpenPage("guide");
	}

	/// <summary>
	/// Tells the user that the unregistered version stops here.
	/// </summary>
	public static void ShowHelpDialog(HelpKind kind)
	{
		Dialogs.ShowInformation(L.Loc(kind.ToString()), GlobalSettings.GetEditionTitle());
	}

	/// <summary>
	/// Leaves one cue of each group standing at the same place with the same rotation and mortar
	/// size, since they draw the same tube, ordered from the farthest to the nearest to origin (the
	/// camera). The list is a new one, because the given list belongs to the choreography.
	/// </summary>
	public static void FilterDuplicateCues(Vector3 origin, ref Cue3DCollection cues)
	{
		Cue3DCollection filtered = new Cue3DCollection();
		HashSet<Tuple<Vector3, Matrix, float>> seen = new HashSet<Tuple<Vector3, Matrix, float>>();
		foreach (ICue3D cue in cues.OrderByDescending(c => Vector3.DistanceSquared(c.TransformedPosition, origin)))
		{
			if (seen.Add(Tuple.Create(cue.TransformedPosition, cue.MortarRotationMatrix, cue.MortarDiameter)))
			{
				filtered.Add(cue);
			}
		}
		cues = filtered;
	}
}
