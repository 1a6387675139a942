using System;
using System.Runtime.InteropServices;

/// <summary>
/// Helpers for top-level windows of other programs, found by name.
/// </summary>
internal static class WindowTools
{
	private const int SW_HIDE = 0;

	[DllImport("user32.dll", EntryPoint = "FindWindowW", CharSet = CharSet.Unicode)]
	private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

	[DllImport("user32.dll", EntryPoint = "ShowWindow")]
	[return: MarshalAs(UnmanagedType.Bool)]
	private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

	/// <summary>
	/// Hides the first top-level window whose class name, or else whose title, is name. Nothing
	/// happens when there is no such window.
	/// </summary>
	internal static void HideWindow(string name)
	{
		IntPtr window = FindWindow(name, null);
		if (window == IntPtr.Zero)
			window = FindWindow(null, name);
		if (window != IntPtr.Zero)
			ShowWindow(window, SW_HIDE);
	}
}
