using System.Configuration;

namespace ZalraLix.Properties
{
    /// <summary>
    /// The application settings of the program's configuration file (App.config), with their
    /// defaults where the file sets none.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The author a new effect is credited to until the user names one; empty by default.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultUserName
        {
            get { return (string)this["DefaultUserName"]; }
        }
    }
}
