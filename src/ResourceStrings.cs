using System.Globalization;

/// <summary>
/// Hidden strings of the program. This build carries no decoder: each string shows as its id's digits.
/// </summary>
internal static class ResourceStrings
{
    internal static string DecodeString(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
