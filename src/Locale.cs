using System.Globalization;

/// <summary>
/// Hidden strings of the exporters, by number. Like ResourceStrings, this build carries no
/// decoder: each string shows as its id's digits.
/// </summary>
internal static class Locale
{
	internal static string GetLocaleString(uint id)
	{
		return id.ToString(CultureInfo.InvariantCulture);
	}
}
