/*
 * Holds one flag telling the export whether to get channel assignments, settable after
 * construction.
 */
using System.Diagnostics.CodeAnalysis;


namespace ZalraLix
{
    public class ExportSettings
    {
        private bool shouldGetChannel;
        public ExportSettings(bool p)
        {
            this.ShouldGetChannel = p;
        }


        public bool ShouldGetChannel
        {
            get { return shouldGetChannel; }
            set { shouldGetChannel = value; }
        }

        /// <summary>
        /// Returns a new instance with the flag false on each call.
        /// </summary>
        public static ExportSettings NoChannel
        {
            get { return new ExportSettings(false); }
        }
    }
}
