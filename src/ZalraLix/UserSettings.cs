using System;
using System.Collections.Generic;
using System.Globalization;
using ZalraLix.Effects;
using ZalraLix.Export;
using ZalraLix.Graphics;
using ZalraLix.Help;

namespace ZalraLix
{
    /// <summary>
    /// The user's preferences and remembered state. GlobalSettings loads them from
    /// UserSettingsFilename ("ZalraLix2_settings.xml" in My Documents) with SerializeHelper, or
    /// creates fresh ones and calls OnCreated; they are written back to that file as XML by Save
    /// and when GlobalSettings is finalized. Every public property is one element of the file.
    /// </summary>
    public class UserSettings : FileSerializable
    {
        /// <summary>
        /// Variant of the trial-length test a trial installation was assigned to; undefined until
        /// one is assigned.
        /// </summary>
        public enum TLAV
        {
            undefined = 0,
            A = 1,
            B = 2,
            C = 3,
        }

        public UserSettings()
        {
            LastUsedAuthorName = string.Empty;
            LastOpenedShow = string.Empty;
            CSVSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            CueHeightInPixelsConverted = 20;
            Speed = 1f;
            SoundCardNr = -1;
            Vsync = true;
            SmokeEnabled = true;
            ShadowsEnabled = true;
            VideoExport_SoundEffectsEnabled = true;
            Quality = GraphicsQuality.Preset.Medium;
            QualityForVideoRendering = GraphicsQuality.Preset.VeryHigh;
            VideoRenderingMode = VideoRenderingModeEnum.q1080p;
            TrialLengthABTestVersion = TLAV.undefined;
            EffectLibInitWork = new MyVersion(0, 0, 0);
            AdditionalEffectLibraryLocations_Effective = new List<string>();
            AfterInstallShown = new SerializableDictionary<ZalraLixShared.EditionEnum, bool>();
            LastUsedFolders = new SerializableDictionary<StorageLocation, string>();
            ColumnsForCSV = new List<ExportDataDescription>();
            ColumnsForHTML = new List<ExportDataDescription>();
            MetadataPrefs = new MetadataPreferences();
            GeneralUISettings = new GeneralUISettings();
            GraphicsModSettings = new GraphicsModSettings();
            Multiscreen = new MultiscreenSettings();
            Help = new HelpManager();
            ShownUpdatePopups = new List<string>();
            CompanyTitleEmbed = string.Empty;
            ViewportSizeString = string.Empty;
        }

        #region IFileSerializable

        public override string Extension
        {
            get { return ".xml"; }
        }

        public override string FileTypeDescription
        {
            get { return "ZalraLix settings"; }
        }

        /// <summary>
        /// Elements missing from an older or damaged file are null after loading; they get their
        /// defaults back here.
        /// </summary>
        public override void OnDeserialized(DeserializationArgs args)
        {
            var defaults = new UserSettings();
            if (EffectLibInitWork == null) EffectLibInitWork = defaults.EffectLibInitWork;
            if (AdditionalEffectLibraryLocations_Effective == null) AdditionalEffectLibraryLocations_Effective = defaults.AdditionalEffectLibraryLocations_Effective;
            if (AfterInstallShown == null) AfterInstallShown = defaults.AfterInstallShown;
            if (LastUsedFolders == null) LastUsedFolders = defaults.LastUsedFolders;
            if (ColumnsForCSV == null) ColumnsForCSV = defaults.ColumnsForCSV;
            if (ColumnsForHTML == null) ColumnsForHTML = defaults.ColumnsForHTML;
            if (MetadataPrefs == null) MetadataPrefs = defaults.MetadataPrefs;
            if (GeneralUISettings == null) GeneralUISettings = defaults.GeneralUISettings;
            if (GraphicsModSettings == null) GraphicsModSettings = defaults.GraphicsModSettings;
            if (Multiscreen == null) Multiscreen = defaults.Multiscreen;
            if (Help == null) Help = defaults.Help;
            if (ShownUpdatePopups == null) ShownUpdatePopups = defaults.ShownUpdatePopups;
            if (LastUsedAuthorName == null) LastUsedAuthorName = string.Empty;
        }

        #endregion

        /// <summary>
        /// Called once on settings that were just created rather than loaded, i.e. on the first
        /// run for this user: the first-run date starts counting now, and the CSV export and the
        /// HTML report show every available column.
        /// </summary>
        public void OnCreated()
        {
            FirstRunB = DateTime.Now;
            ColumnsForCSV.AddRange(ExportDataDescription.GetAllAvailable());
            ColumnsForHTML.AddRange(ExportDataDescription.GetAllAvailable());
        }

        /// <summary>
        /// Writes the current user settings to their file, to the default settings file when they
        /// have no file name yet.
        /// </summary>
        public static void Save()
        {
            UserSettings settings = GlobalSettings.CurrentUserSettings;
            if (settings == null)
                return;
            if (string.IsNullOrEmpty(settings.FileName) && GlobalSettings.GetInstance() != null)
                settings.FileName = GlobalSettings.GetInstance().UserSettingsFilename;
            SerializeHelper.SaveToFile(settings);
        }

        /// <summary>
        /// The release date (UTC) of this build, which the start hands to the licence part
        /// (PyroSoundEngine.GetVersionInfo) with the trial variant. It is one fixed date in the
        /// past for every variant: the start of the last year in the program's copyright
        /// (2006-2020). A later date could only lengthen a trial, so none is used.
        /// </summary>
        public static DateTime GetReleaseDate(TLAV trialVersion)
        {
            return new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }

        /// <summary>
        /// Records that the automatic update check has just run, so it waits its interval again.
        /// </summary>
        public static void RecordAutoUpdateCheck()
        {
            if (GlobalSettings.CurrentUserSettings != null)
                GlobalSettings.CurrentUserSettings.LastAutoUpdateTime = DateTime.Now;
        }

        /// <summary>
        /// Whether the update server's message (link and text) has not been shown yet.
        /// </summary>
        public bool IsUpdatePopupNew(string popupText, string fingerprint)
        {
            return !ShownUpdatePopups.Contains(GetPopupKey(popupText, fingerprint));
        }

        /// <summary>
        /// Remembers that the update server's message has been shown.
        /// </summary>
        public void MarkUpdatePopupShown(string popupText, string fingerprint)
        {
            string key = GetPopupKey(popupText, fingerprint);
            if (!ShownUpdatePopups.Contains(key))
                ShownUpdatePopups.Add(key);
        }

        private static string GetPopupKey(string popupText, string fingerprint)
        {
            return popupText + "\n" + fingerprint;
        }

        #region remembered state

        public int NrProgramStarts { get; set; }

        /// <summary>
        /// Date of the first run for this user, set by OnCreated. Settings loaded without it keep
        /// the earliest date, so they count as a first run long ago.
        /// </summary>
        public DateTime FirstRunB { get; set; }

        public DateTime LastAutoUpdateTime { get; set; }

        /// <summary>
        /// Update server messages already shown (see IsUpdatePopupNew and MarkUpdatePopupShown).
        /// </summary>
        public List<string> ShownUpdatePopups { get; set; }

        /// <summary>
        /// Trial-length test variant assigned to this trial installation.
        /// </summary>
        public TLAV TrialLengthABTestVersion { get; set; }

        /// <summary>
        /// Editions whose after-install page has been opened.
        /// </summary>
        public SerializableDictionary<ZalraLixShared.EditionEnum, bool> AfterInstallShown { get; set; }

        /// <summary>
        /// Program version for which the effect library's one-time setup was last done.
        /// </summary>
        public MyVersion EffectLibInitWork { get; set; }

        public string LastOpenedShow { get; set; }

        public string LastUsedAuthorName { get; set; }

        public SerializableDictionary<StorageLocation, string> LastUsedFolders { get; set; }

        /// <summary>
        /// The custom colors of the burn color dialog; null until the dialog was used.
        /// </summary>
        public int[] CustomBurnColorsInDialog { get; set; }

        public GeneralUISettings GeneralUISettings { get; set; }

        public MultiscreenSettings Multiscreen { get; set; }

        /// <summary>
        /// How often each help tip has been shown.
        /// </summary>
        public HelpManager Help { get; set; }

        #endregion

        #region general

        /// <summary>
        /// Culture name of the user interface; empty for the system's.
        /// </summary>
        public string Language { get; set; }

        public bool AutoUpdate { get; set; }

        /// <summary>
        /// Effect library folders in addition to the user's and the standard one.
        /// </summary>
        public List<string> AdditionalEffectLibraryLocations_Effective { get; set; }

        public bool EffectLibrarySingleClick { get; set; }

        public MetadataPreferences MetadataPrefs { get; set; }

        #endregion

        #region show editor and timeline

        /// <summary>
        /// Height of a cue in the timeline, in pixels.
        /// </summary>
        public int CueHeightInPixelsConverted { get; set; }

        public bool DrawAscentTimes { get; set; }

        public bool AlwaysShowFrontNames { get; set; }

        public bool ShowDimensionsInShowEditor { get; set; }

        public bool ShowTimeIn3DWindow { get; set; }

        public bool CutOffEffectsOnStop { get; set; }

        #endregion

        #region graphics

        public GraphicsQuality.Preset Quality { get; set; }

        public bool Vsync { get; set; }

        public bool SmokeEnabled { get; set; }

        public bool ShadowsEnabled { get; set; }

        /// <summary>
        /// Whether ShadowsEnabled applies to every quality preset, not only to video rendering.
        /// </summary>
        public bool ShadowsAlwaysEnabled { get; set; }

        public GraphicsModSettings GraphicsModSettings { get; set; }

        public bool AntiAliasing { get; set; }

        public bool AllowTexBlending { get; set; }

        public bool UseSmoothness { get; set; }

        public string ViewportSizeString { get; set; }

        public float Speed { get; set; }

        public bool BallsUseGrouser { get; set; }

        public bool BallsEnableBallCollision { get; set; }

        public bool BallsUseHighContrastTexture { get; set; }

        public bool BallsAreTransparent { get; set; }

        public bool BallsDisplayShadows { get; set; }

        public bool RequireNewTablePrompt { get; set; }

        public bool ForceClockwisePitch { get; set; }

        public bool BoxWingPitchSameAero { get; set; }

        #endregion

        #region sound

        /// <summary>
        /// Sound device number for the sound engine; -1 is the system's default device.
        /// </summary>
        public int SoundCardNr { get; set; }

        public bool ImproveMusicAccuracy { get; set; }

        #endregion

        #region video export

        public GraphicsQuality.Preset QualityForVideoRendering { get; set; }

        public VideoRenderingModeEnum VideoRenderingMode { get; set; }

        /// <summary>
        /// Frames per second of exported videos; 0 means the standard 30.
        /// </summary>
        public double FramerateOverride { get; set; }

        public bool MultithreadedVideoExport { get; set; }

        /// <summary>
        /// Export videos as a PNG sequence instead of an AVI file.
        /// </summary>
        public bool RenderPNGs { get; set; }

        public bool VideoExport_SoundEffectsEnabled { get; set; }

        #endregion

        #region data export

        public List<ExportDataDescription> ColumnsForCSV { get; set; }

        public List<ExportDataDescription> ColumnsForHTML { get; set; }

        public string CSVSeparator { get; set; }

        public bool ShowRIDInVehicle { get; set; }

        public bool ShowFilenameInVehicle { get; set; }

        public string CompanyTitleEmbed { get; set; }

        public bool AddCompanyParameterTablePageToPDFReports { get; set; }

        public bool AddCompanyParameterTableSidebarToPDFReports { get; set; }

        #endregion
    }
}
