using System;
using System.Globalization;
using System.Windows.Forms;

namespace ZalraLix
{
    /// <summary>
    /// Formatting and layout helpers of the data export and its editors.
    /// </summary>
    public static class ExportExtensionMethods
    {
        /// <summary>
        /// Seconds as "hh:mm:ss" with the given number of fraction digits: 65.07 with 2 gives
        /// "00:01:05.07".
        /// </summary>
        public static string Timecode(this float seconds, int decimals)
        {
            string pattern = decimals > 0 ? "hh:mm:ss." + new string('f', decimals) : "hh:mm:ss";
            return Utility.TimeToString(seconds, pattern, decimals);
        }

        /// <summary>
        /// Whole minutes and seconds: 65.7 s gives "1:05".
        /// </summary>
        public static string ToStringMinSec(this TimeSpan span)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}", (int)span.TotalMinutes, span.Seconds);
        }

        /// <summary>
        /// The height that shows the column headers and all visible rows without scrolling.
        /// </summary>
        public static int DesiredHeight(this DataGridView grid)
        {
            int height = grid.ColumnHeadersVisible ? grid.ColumnHeadersHeight : 0;
            height += grid.Rows.GetRowsHeight(DataGridViewElementStates.Visible);
            if (grid.BorderStyle != BorderStyle.None)
                height += 2 * SystemInformation.BorderSize.Height;
            return height;
        }
    }
}
