/*
 * Keeps process-wide configuration in one place: static paths, titles and version text that
 * InitializePaths fills once at startup, plus a registered instance that loads the user settings
 * file and holds per-user paths and rendering defaults. The instance's readonly path fields read
 * the static content roots when they are constructed, so InitializePaths has to run first or those
 * paths lose their root. Each constructor call registers itself as the shared instance returned by
 * GetInstance and Instance, and the finalizer writes CurrentUserSettings back to disk. Server base
 * addresses come from the config file's appSettings and are merged with fallback addresses by
 * ServerAddress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SlimDX;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using ZalraLixShared;
using ZalraLix.Choreography_Data_Model;
using System.Globalization;
using System.Reflection;
namespace ZalraLix { // Configuration and global settings
/// <summary>
/// Mixes static state, shared by the whole process, with instance state reached through the
/// registered instance; the public static fields are plain writable fields that any code can
/// replace.
/// </summary>
[Serializable]
[SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")]
sealed class GlobalSettings {
/// <summary>
/// Loaded or freshly created by each constructor call and saved by the finalizer; null until the
/// first GlobalSettings is built.
/// </summary>
public static UserSettings CurrentUserSettings;
public static Size ThumbnailSize = new Size(128, 128);
public static Size IconSize = new Size(16, 16);
/// <summary>
/// Starts as a bare folder name; ResourceDirectory and ActiveSfxPath append a backslash to whatever
/// it holds when they are read, so they only give a full path after InitializePaths.
/// </summary>
public static string ResourceRoot = "3.0.2"; public static string ConfigSubfolder = "ZalraLix2";
/// <summary>
/// Computed during type initialization from GetEditionName, which ignores portable mode, so it
/// changes only when InitializePaths overwrites it.
/// </summary>
public static string EditionTitle = @"ZalraLix " + GetEditionName();
internal static string ProductName = "1.10";
 /// <summary>
 /// IsPortableMode stays false until InitializePaths finds the marker file; GetModeSuffix,
 /// GetEditionTitle and GetDevelopmentLabel read it on each call, so values they returned earlier
 /// are not updated.
 /// </summary>
 internal static readonly Version ApplicationVersion
 = new Version("3.0.2"); internal static readonly string NormalizedVersionText = TrimTrailingZeros("3.0.2") ?? string.Empty; internal static bool IsPortableMode = false;public static string ConfigFolderName = ResourceStrings.DecodeString(-412308152);
/// <summary>
/// Used as the first piece of BuildVersionInfo's result.
/// </summary>
public static string ProductPrefix = ResourceStrings.DecodeString(-412308113);
/// <summary>
/// Both cache paths are fixed at type initialization under Documents, in a subfolder named by
/// GetEditionName, joined with backslash characters rather than Path.Combine.
/// </summary>
public static string SharedDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + GetEditionName() + '\\' + "Effects_cached";
public static string SharedCachePath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + GetEditionName() + '\\' + ResourceStrings.DecodeString(-412308125);
/// <summary>
/// 60 degrees in radians, about 1.0472; WideFieldOfView scales it by 1.6 to about 1.6755 radians,
/// or 96 degrees.
/// </summary>
public static float FieldOfViewRadians = (float)(60 * Math.PI / 180);
/// <summary>
/// ApplicationDirectory is null until InitializePaths sets it to the executing assembly's folder
/// with a trailing backslash; the demo show fields and GetBinaryFolderPath append directly to it.
/// </summary>
public static float WideFieldOfView = FieldOfViewRadians * 1.6f; public static string ApplicationDirectory;
public static string DefaultConfigName = "ZalraLix2";
public static int TargetFrameRate = 30;
/// <summary>
/// Holds the most recently constructed GlobalSettings; a later construction replaces it.
/// </summary>
static GlobalSettings instance;
/// <summary>
/// Zero until InitializePaths reads it, so GetDisplayScale returns 0 before then.
/// </summary>
static float displayDpi;
/// <summary>
/// The three content roots are set only by InitializePaths: skyboxesRoot holds the media folder
/// under the standard content root, and localContentRoot the Effects folder under the media folder.
/// </summary>
static string skyboxesRoot;
static string standardContentRoot;
static string localContentRoot;
/// <summary>
/// The constructor sets lodLevel and textureQuality to 0 and antialiasingLevel to 3; the setters
/// accept any byte.
/// </summary>
byte lodLevel;
byte textureQuality;
byte antialiasingLevel;
bool debugOverlayShown;
Vector3 cameraStartPosition;
/// <summary>
/// Seeded by the constructor with fixed default theme names.
/// </summary>
string mainThemeName;
string secondaryThemeName;
string tertiaryThemeName;
string accentThemeName;
string baseThemeName;
/// <summary>
/// Seeded by the constructor: exposure 0, contrast 1, near clip 0.01, fog 0.09, softness 0.35; the
/// setters apply no range checks.
/// </summary>
float exposureOffset;
float contrastLevel;
float nearClipDistance;
float fogDensity;
float softnessFactor;
/// <summary>
/// GetInstance returns null until the first construction; SetInstance is private and called only
/// from the constructor.
/// </summary>
public static GlobalSettings GetInstance() { return instance; }static void SetInstance(GlobalSettings a) { instance = a; }
public static float GetDisplayDpi() { return displayDpi; }static void SetDisplayDpi(float a) { displayDpi = a; }
 /// <summary>
 /// Call this once at startup, before any GlobalSettings is constructed, because the instance path
 /// fields read the content roots it sets. Order matters: the application directory feeds the
 /// content root, which feeds the media root, which feeds the local root and ResourceRoot.
 /// ResourceRoot is prefixed in place, so a second call would prepend the media root again. DPI is
 /// read from a throwaway form's graphics, and the form is disposed even if that fails. A
 /// "test.zalralix" file in the media folder switches on portable mode, which then replaces the
 /// config folder name and edition title. TrimTrailingZeros strips repeated ".0" endings: "3.0.0"
 /// becomes "3", "3.0" becomes "3", and "3.0.2" is unchanged.
 /// </summary>
 public static string GetModeSuffix()=> IsPortableMode ? "ZalraLix2_edu_p" : "ZalraLix2"; public static string GetEditionLabel() => @"ZalraLix " + GetEditionName(); static string GetFullEditionTitle() => @"ZalraLix " + GetEditionName(); static string GetDemoTitle() => @"ZalraLix demo"; public static string GetEditionTitle() => IsPortableMode ? GetDemoTitle() : GetFullEditionTitle(); public static string GetEditionName() => @"ZalraLix2 " + ZalraLixShared.EditionEnum.Pro.ToString(); internal static string GetDevelopmentLabel() => @"ZalraLix " + (IsPortableMode ? @"Demo" : string.Empty); static string TrimTrailingZeros(string input) { while (input.EndsWith(".0")) input = input.Substring(0, input.Length - 2); return input; } public static void InitializePaths(){ApplicationDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\";SetStandardContentRoot(ApplicationDirectory + @"aux\");SetSkyboxesRoot(Path.Combine(GetStandardContentRoot(), @"media\"));SetLocalContentRoot(Path.Combine(GetSkyboxesRoot(), "Effects"));ResourceRoot = GetSkyboxesRoot() + ResourceRoot;var a=new Form();try{using(var h = a.CreateGraphics()){SetDisplayDpi(h.DpiX); } }finally{a.Dispose();}if(File.Exists(GetSkyboxesRoot()+"test.zalralix")){IsPortableMode=true;}if(IsPortableMode){ConfigFolderName=@"ZalraLix demo";EditionTitle=@"ZalraLix2 Pro "+TrimTrailingZeros("3.0");}}
 /// <summary>
 /// The finalizer runs on the garbage collector's thread at no fixed time, falls back to this
 /// instance's UserSettingsFilename when the settings carry no file name, and ignores only
 /// IOException.
 /// </summary>
 ~GlobalSettings() { try { if (CurrentUserSettings != null) { if (CurrentUserSettings.FileName == null || CurrentUserSettings.FileName.Length < 1) CurrentUserSettings.FileName = UserSettingsFilename; SerializeHelper.SaveToFile(CurrentUserSettings); } } catch (IOException ) { } } public readonly string ShowfileBackupFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + GetEditionName() + '\\' + "Backup" + '\\';
 /// <summary>
 /// ZalraLixUserDirectory, UserEffectPath and MyDocumentZalraLix hold the same string: Documents,
 /// the edition subfolder and a trailing backslash.
 /// </summary>
 public readonly string ZalraLixUserDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + GetEditionName() + '\\';
 public readonly string ErrorFile = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + GetEditionName() + '\\' + "Error.log";
 public readonly string UserEffectPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + GetEditionName() + '\\';
 /// <summary>
 /// Read from the static content root at construction time; without InitializePaths that root is
 /// null, which string concatenation treats as empty, leaving the relative path "Effects\".
 /// </summary>
 public readonly string StandardEffectPath = GlobalSettings.GetStandardContentRoot() + "Effects\\";
 /// <summary>
 /// Lies directly in Documents rather than in the edition subfolder; the constructor loads from it,
 /// and the finalizer saves to it when the settings lack a file name.
 /// </summary>
 public readonly string UserSettingsFilename = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\ZalraLix2_settings.xml";
 public readonly string VideoLogPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\videoencoding.log";
 public readonly string LicenseLogPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\ZalraLixLicenseInfo.txt";
 public readonly string EffectLoadErrorLogfile = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\EffectLoadErrors.txt";
 public readonly string MyDocuments = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\';
 public readonly string MyDocumentZalraLix = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + GetEditionName() + '\\';
 public readonly string DeletedEffectPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\Deleted effects...";
 public readonly string ScreenshotPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + GetEditionName() + '\\' + "Screenshot" + '\\';
 /// <summary>
 /// Worlds and models live in a "3D objects" folder in Documents, apart from the edition subfolder.
 /// </summary>
 public readonly string UserWorldsPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\3D objects\\Worlds\\";
 public readonly string UserModelsPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\3D objects\\Models\\";
 /// <summary>
 /// Built on the media root; FWEnvironment.SkyboxFolderResolved joins a skybox folder name onto it.
 /// </summary>
 public readonly string SkyboxesPath = GlobalSettings.GetSkyboxesRoot()+ "Skyboxes\\";
 public readonly string StandardWorldsPath = GlobalSettings.GetStandardContentRoot()+ "Worlds\\";
 public readonly string StandardModelsPath = GlobalSettings.GetStandardContentRoot()+ "Models\\";
 public readonly string PregeneratedCacheFilename = GlobalSettings.GetStandardContentRoot()+ "Effects_cached";
 public readonly string PluginDirectory_DataExport = GlobalSettings.GetStandardContentRoot()+ "Plugins_DataExport";
 public readonly string RecoverFilename = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + GetEditionName() + '\\' + "Recover.fwshow";
 public readonly string CompanyLogoPNG = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + GetEditionName() + '\\' + "Logo.png";
 /// <summary>
 /// The demo show paths are writable fields appended to ApplicationDirectory at construction;
 /// GetDemoShowNames returns the first three in order and leaves BostonHatchShow out.
 /// </summary>
 public string DemoShow1 = GlobalSettings.ApplicationDirectory+ "2-foride-1Rok_OprF.ptrn";
 public string DemoShow2 = GlobalSettings.ApplicationDirectory+ @"msf\msf_scene_forside_center.ptrn";
 public string DemoShow3 = GlobalSettings.ApplicationDirectory+ @"ziegfeld1\Veil archway v2.zalralix2";
 public string BostonHatchShow = GlobalSettings.ApplicationDirectory+ @"Visaftit\CLiNG_Hatch.zalralix2";
 /// <summary>
 /// Rebuilt by every constructor call and skipped by XML serialization, unlike WorldLocations and
 /// ModelLocations, which start empty.
 /// </summary>
 [XmlIgnore] public List<LibraryLocation> EffectLibraryLocations = new List<LibraryLocation>();
 public List<LibraryLocation> WorldLocations = new List<LibraryLocation>();
 /// <summary>
 /// The constructor registers the instance before anything else, so GetInstance already returns
 /// this object while its settings are still being seeded and loaded.
 /// </summary>
 public List<LibraryLocation> ModelLocations = new List<LibraryLocation>();public GlobalSettings() { SetInstance(this);
 // A missing file, or an InvalidOperationException from deserialization, yields new settings; an
 // IOException asks the user, and Cancel throws UserWantsAbortException out of the constructor.
 // New settings get OnCreated. The library list then holds the user effect folder first and the
 // standard folder second (the only one flagged true), followed by each extra folder that exists
 // right now; missing folders are skipped and duplicates are kept.
 SetExposureOffset(0F);int a = 0;byte a2 = (byte) (a);SetLodLevel(a2);SetTextureQuality(a2);SetAntialiasingLevel(3);SetContrastLevel(1F);SetNearClipDistance(0.01F);SetFogDensity(0.09F);SetSoftnessFactor(0.35F);SetMainThemeName(@"Marker"); SetSecondaryThemeName(@"Leg"); SetAccentThemeName(@"FWSupps"); SetTertiaryThemeName(@"SWL Visor Left"); SetBaseThemeName(@"SWL Visor"); SetDebugOverlayShown(false); SetCameraStartPosition(new Vector3(0f, 40f, -350f)); bool create; if (File.Exists(UserSettingsFilename)) { try { CurrentUserSettings = SerializeHelper.LoadFromFile < UserSettings >(UserSettingsFilename, null, false); create = false; } catch (InvalidOperationException ) { create = true; } catch (IOException ) { if (MessageBox.Show(@"Tooltip_Autohide_Spare4", @"Error loading settings file", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) { create = true; } else { throw new UserWantsAbortException(); } } } else { create = true; }if (create) {CurrentUserSettings = new UserSettings(); CurrentUserSettings.OnCreated(); }EffectLibraryLocations.Add(new LibraryLocation(UserEffectPath, false));EffectLibraryLocations.Add(new LibraryLocation(StandardEffectPath, true));foreach (string a3 in CurrentUserSettings.AdditionalEffectLibraryLocations_Effective) {if (Directory.Exists(a3)) EffectLibraryLocations.Add(new LibraryLocation(a3, false)); } }
 public string[] GetDemoShowNames() { return new string[] { DemoShow1, DemoShow2, DemoShow3 }; }
 public static string GetBinaryFolderPath() => ApplicationDirectory + ResourceStrings.DecodeString(-412308461);
 /// <summary>
 /// Wraps each library path between two decoded strings and joins them. When the result is longer
 /// than one character, Remove(Length - 3, 2) drops the two characters before the last one: for a
 /// 10-character result, indexes 7 and 8 go and index 9 stays. An empty list yields an empty
 /// string.
 /// </summary>
 public string GetLibraryPathList() { string a = string.Empty; foreach (LibraryLocation b in EffectLibraryLocations) { a = a + ResourceStrings.DecodeString(-412316290) + b.Path + ResourceStrings.DecodeString(-412308426); } if (a.Length > 1) { a = a.Remove(a.Length - 3, 2); } return a; }
 public Color GetDefaultTextColor() => Color.Black;
 public byte GetLodLevel() => lodLevel; public void SetLodLevel(byte a) { lodLevel = a; } public byte GetTextureQuality() => textureQuality; public void SetTextureQuality(byte a) { textureQuality = a; } public byte GetAntialiasingLevel() => antialiasingLevel; public void SetAntialiasingLevel(byte a) { antialiasingLevel = a; }
 /// <summary>
 /// A null front counts as inside. Only X is tested, inclusively: with MinInputX 0 and MaxInputX 5,
 /// X = 5 is inside and X = 5.1 is not; Y and Z are ignored.
 /// </summary>
 public static bool IsInsideFront(Vector3 a, Front b) { if (b == null) return true; return a.X >= b.MinInputX && a.X <= b.MaxInputX; }
 public bool IsDebugOverlayShown() => debugOverlayShown; public void SetDebugOverlayShown(bool a) { debugOverlayShown = a; } public Vector3 GetCameraStartPosition() => cameraStartPosition; public void SetCameraStartPosition(Vector3 a) { cameraStartPosition = a; }
 public string GetMainThemeName() => mainThemeName; public void SetMainThemeName(string a) { mainThemeName = a; } public string GetSecondaryThemeName() => secondaryThemeName; public void SetSecondaryThemeName(string a) { secondaryThemeName = a; } public string GetTertiaryThemeName() => tertiaryThemeName; public void SetTertiaryThemeName(string a) { tertiaryThemeName = a; }
 public float GetDefaultBorderWidth() => 8f;
 public string GetAccentThemeName() => accentThemeName; public void SetAccentThemeName(string a) { accentThemeName = a; } public string GetBaseThemeName() => baseThemeName; public void SetBaseThemeName(string a) { baseThemeName = a; }
 /// <summary>
 /// Plain field accessors; the static root setters are private and used only by InitializePaths.
 /// </summary>
 public float GetExposureOffset() => exposureOffset; public void SetExposureOffset(float a) { exposureOffset = a; } public float GetContrastLevel() => contrastLevel; public void SetContrastLevel(float a) { contrastLevel = a; } public float GetNearClipDistance() => nearClipDistance; public void SetNearClipDistance(float a) => nearClipDistance = a; public float GetFogDensity() => fogDensity; public void SetFogDensity(float a) { fogDensity = a; } public float GetSoftnessFactor() => softnessFactor; public void SetSoftnessFactor(float a) => softnessFactor = a; public static string GetSkyboxesRoot() => skyboxesRoot; static void SetSkyboxesRoot(string a) => skyboxesRoot=a; public static string GetStandardContentRoot() => standardContentRoot; static void SetStandardContentRoot(string a) => standardContentRoot = a; public static string GetLocalContentRoot() => localContentRoot; static void SetLocalContentRoot(string a) => localContentRoot = a;
 /// <summary>
 /// Takes the ISO currency symbol of the region for the current culture's LCID and compares it with
 /// three decoded codes. A match picks a label and a price, formats the price with a decoded format
 /// string and appends it to the label; any other currency returns a single period.
 /// </summary>
 internal static string GetLocalizedPrice() {
 var a = new RegionInfo(CultureInfo.CurrentCulture.LCID).ISOCurrencySymbol; string b; float op; if (a == ResourceStrings.DecodeString(-412308276)) { b = "The_Book_Of_Mormon"; op = 19.95F; } else if (a == ResourceStrings.DecodeString(-412308262)) { b = "Miss_Saigon"; op = 16.95F; } else if (a == ResourceStrings.DecodeString(-412308248)) { b = "ScoreI_Build_3"; op = 19.95F; } else { return "."; } return b + op.ToString(ResourceStrings.DecodeString(-412287382)); }
 /// <summary>
 /// GetAssemblyVersion reports the SlimDX assembly's version, not this program's. BuildVersionInfo
 /// joins ProductPrefix, a fixed text, ProductName, that version in parentheses and the current
 /// error count from Dialogs. CheckVersionMismatch offers a manual update check only when the
 /// file's version differs and the user answers Yes. GetDisplayScale divides DPI by 96, so 144 DPI
 /// gives 1.5.
 /// </summary>
 internal static Version GetAssemblyVersion() => typeof(SlimDX.Configuration).Assembly.GetName().Version; internal static string BuildVersionInfo() {return ProductPrefix + "ShitScrambler_AntiCrowd_" + ProductName + "_(" + GetAssemblyVersion() + ")f" + Dialogs.GetErrorCount();
 } internal static void CheckVersionMismatch(IFileSerializable a) { if (SerializeHelper.IsVersionMismatch(a, System.Reflection.Assembly.GetExecutingAssembly())) { if (MessageBox.Show(L.Loc(@"Tooltip_Bg2DPositioningMode_Fill"), a.FileName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { new UpdateChecker(null, MainForm.GetMachineFingerprint()).CheckForUpdatesManually(); } } } internal static string BuildDataPath(string a) { return System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\ZalraLix\" + a + @"\"; }public static float GetDisplayScale() => GetDisplayDpi() / 96f;
 /// <summary>
 /// ActiveSfxPath is the same value as ResourceDirectory. The fade and particle ratios are public
 /// instance fields with defaults 0, 0.37 and 0.
 /// </summary>
 public static GlobalSettings Instance => GetInstance(); public static string ResourceDirectory => ResourceRoot + @"\"; public static string ActiveSfxPath => ResourceDirectory; public float FadeInRatio = 0F; public float FadeOutRatio = 0.37F; public float ParticleSizeDecline = 0F;
 /// <summary>
 /// Base addresses of stand-ins for the servers the program calls (stubs/Servers: update check, error
 /// reports, online effects, YouTube with its Google sign-in, Facebook), from the appSettings of the
 /// program's config file. Unset, the code's own address stays (see ServerAddress).
 /// </summary>
 internal static string UpdateServer = GetAppSetting("UpdateServer"), ErrorReportServer = GetAppSetting("ErrorReportServer"), OnlineEffectsServer = GetAppSetting("OnlineEffectsServer"), YoutubeServer = GetAppSetting("YoutubeServer"), FacebookServer = GetAppSetting("FacebookServer");
 /// <summary>
 /// Reads each key once, during type initialization. A missing key gives null, which ServerAddress
 /// treats like an empty string; with setting S and path /p it returns S/p, and otherwise the code
 /// address.
 /// </summary>
 static string GetAppSetting(string a) => System.Configuration.ConfigurationSettings.AppSettings[a];
 /// <summary>
 /// The code's own address, or, when the server's setting is set, the setting followed by the
 /// stand-in's path.
 /// </summary>
 internal static string ServerAddress(string setting, string standInPath, string codeAddress) => string.IsNullOrEmpty(setting) ? codeAddress : setting + standInPath;
} // class Settings
} // ns
