using System;
using ZalraLix;

namespace ZalraLixShared.Util
{
    /// <summary>
    /// String and time extensions for file names and exported text.
    /// </summary>
    public static class UtilExtensionMethods
    {
        /// <summary>
        /// See Utility.MakeValidFileName.
        /// </summary>
        public static string MakeValidFileName(this string name)
        {
            return Utility.MakeValidFileName(name);
        }

        /// <summary>
        /// Removes the ending once if the string ends with it, e.g. "a.txt" without ".txt" is "a".
        /// </summary>
        public static string RemoveIfEndsWith(this string s, string end)
        {
            return s.EndsWith(end, StringComparison.Ordinal) ? s.Substring(0, s.Length - end.Length) : s;
        }

        /// <summary>
        /// See Utility.TimeToString.
        /// </summary>
        public static string TimeToString(this float seconds, string format, int decimalPlaces)
        {
            return Utility.TimeToString(seconds, format, decimalPlaces);
        }
    }
}
