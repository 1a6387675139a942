using System;
using System.IO;
using ZalraLix;

namespace PyroSoundLib {
    /// <summary>
    /// The trial clock and the key file. The clock is the time of use left, kept as a DateTime's
    /// binary form XORed with the main window's clock key; it is stored in the licence info file
    /// so that it runs on across starts. The key file holds the key the user entered.
    /// </summary>
    public partial class PyroSoundEngine {
        private const long ClockKey = 2238879079L;

        /// <summary>
        /// The time of use a new trial starts with.
        /// </summary>
        private static readonly TimeSpan TrialTime = TimeSpan.FromHours(2);

        /// <summary>
        /// False once the trial has run out (the trial-expired screen clears it).
        /// </summary>
        public static bool ThreadedLoading { get; set; } = true;

        /// <summary>
        /// Returns the start time and gives the trial clock in trialLength: the stored one, or a new
        /// trial's when none is stored. Every copy that gets here runs as a trial; a key is checked
        /// apart from this.
        /// </summary>
        public static long GetVersionInfo ( Version version, DateTime utcReleaseDate, out bool isTrial, out long trialLength ) {
            isTrial = true;
            string stored = read(GlobalSettings.GetInstance().LicenseLogPath);
            if (!long.TryParse(stored, out trialLength)) {
                trialLength = new DateTime(1, 1, 1).Add(TrialTime).ToBinary() ^ ClockKey;
                GetCPUUsage(trialLength);
            }
            return DateTime.UtcNow.ToBinary();
        }

        /// <summary>
        /// Stores the trial clock, so that a restart goes on from where it stands.
        /// </summary>
        public static void GetCPUUsage ( long clockBinary ) {
            WriteFile(GlobalSettings.GetInstance().LicenseLogPath, clockBinary.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The key file's text, or an empty string when there is none.
        /// </summary>
        public static string read ( string path ) {
            return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
        }

        /// <summary>
        /// Writes the key to the key file; an empty key wipes it.
        /// </summary>
        public static void Save ( string key ) {
            WriteFile(GlobalSettings.GetInstance().ErrorFile, key);
        }

        private static void WriteFile ( string path, string text ) {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }
}
