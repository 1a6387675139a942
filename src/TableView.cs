using System;
using System.Globalization;

/// <summary>
/// The cue table of the show editor. Its rows show times as minutes, seconds and
/// milliseconds, the format the timeline's time dialog uses as well.
/// </summary>
internal static class TableView
{
    /// <summary>
    /// Whether the cue table is open; this editor shows the cues in the timeline only.
    /// </summary>
    public static bool IsShown()
    {
        return false;
    }

    internal static class Row
    {
        /// <summary>
        /// E.g. 65.25 s gives "1:05.250".
        /// </summary>
        public static string TimeToString(float seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(Math.Max(0f, seconds));
            return ((int)time.TotalMinutes).ToString(CultureInfo.InvariantCulture) + ":"
                + time.Seconds.ToString("00", CultureInfo.InvariantCulture) + "."
                + time.Milliseconds.ToString("000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads "s", "m:s" or "h:m:s", where the seconds may have a fraction after a point or a
        /// comma. Negative or unreadable input gives false.
        /// </summary>
        public static bool TryStringToTime(string text, out float seconds)
        {
            seconds = 0f;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            string[] parts = text.Trim().Replace(',', '.').Split(':');
            if (parts.Length > 3)
            {
                return false;
            }
            double total = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                double value;
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value < 0)
                {
                    return false;
                }
                total = total * 60 + value;
            }
            seconds = (float)total;
            return true;
        }
    }
}
