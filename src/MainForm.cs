/*
 * Runs the program's main window and its frame loop. The constructor sets up menus, shortcut keys
 * and the title, and reads the key file. Init must run next, after commandArgs is set: it builds
 * the effect library, thumbnail cache, layout manager, renderer and choreography hub, wires them
 * together through the session's shortcut dispatcher, then loads a show. Each show load goes
 * through a handler that moves this form's event hooks from the previous show (held in
 * currentChoreography) to the new one. Frame uses what Init built: it counts down the encoded
 * clock, drives an optional script host, picks the camera, renders the 3D view and reports video
 * export progress, while a 30-second timer autosaves to a recovery file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.Online;
using ZalraLix.Plugins;
using ZalraLix.UI;
using ZalraLix.UI.GenericUI;
using ZalraLix.Videoexport;
using ZalraLix.World;
using ZalraLixShared;
using PyroSoundLib;
using SlimEngine;


[ContractVerification(true)]
internal class MainForm : ZalraLixForm, CameraTarget, IApplication, IFrameHandler
{
	/// <summary>
	/// Every read and write of clockBinary XORs with this same key. Applying XOR twice with one key
	/// gives back the original, so decoding and re-encoding both use it.
	/// </summary>
	private const long ClockKey = 2238879079L;

	public long startTimeBinary;
	/// <summary>
	/// Static, so every instance shares it. In this class only Frame writes it, and
	/// UpdateWindowTitle reads it; the time of day of the decoded DateTime is the remaining time.
	/// </summary>
	public static long clockBinary;
	/// <summary>
	/// Text of the file at GlobalSettings ErrorFile, read through PyroSoundEngine.read. It is read
	/// in the constructor, in ShowLicenseDialog, and in Frame when the clock reaches zero. It is
	/// passed to ActivationForm.IsKeyAccepted, and Frame closes the window when it equals one fixed
	/// string.
	/// </summary>
	public static string errorLogText;
	/// <summary>
	/// Init reads it. With exactly two entries and a first entry matching a fixed string, the
	/// second entry is passed to EffectRenamer.RenameByAuthor.
	/// </summary>
	public string[] commandArgs;
	/// <summary>
	/// Created in Init after the renderer. The show-loaded handler calls into it, and that is safe
	/// only because Init loads the first show after creating it.
	/// </summary>
	private ChoreographyHub choreographyHub;
	/// <summary>
	/// Non-null only while OnEditBeats shows its dialog, so that Frame can call PumpFrames on it.
	/// </summary>
	private BeatEditorForm beatEditorForm;
	/// <summary>
	/// Null until Init. For that reason FormMain_KeyDown and OnRecoverTimerTick check it before
	/// use, while most menu handlers assume it exists.
	/// </summary>
	protected MainLayoutManager sessionHost;

	/// <summary>
	/// Used by Frame to apply the show's moving camera when ActiveCam is Moving.
	/// </summary>
	private readonly CameraPlayer cameraPlayer = new CameraPlayer();
	/// <summary>
	/// Optional. When set before Init, it is started at the end of Init and gets OnFrame on every
	/// drawn frame. Once it stops running, Frame closes the window unless a video export is still
	/// running.
	/// </summary>
	public RenderJob scriptHost;

	/// <summary>
	/// Name of show to autoload. Checked for existence
	/// </summary>
	public string lastShowPath = string.Empty;
	/// <summary>
	/// When false, Init clears the file name of the show it loaded at startup.
	/// </summary>
	public bool keepRecoverFile = true;
	/// <summary>
	/// Path of an effect file given at startup. When set, Init adds that effect to the library,
	/// loads no show, and finally opens the effect editor on it.
	/// </summary>
	public string pendingFileName;
	/// <summary>
	/// When false, Init says nothing about a startup show that is missing or fails to load.
	/// </summary>
	public bool showLoadErrors;
	/// <summary>
	/// Created lazily on the first sampled frame in Frame.
	/// </summary>
	private GlobalTimer cpuTimer;
	/// <summary>
	/// Reading of cpuTimer in seconds at the last sample. Frame subtracts it from the current
	/// reading to get the elapsed time.
	/// </summary>
	private float lastTimerValue;
	/// <summary>
	/// Becomes true only as the last setup step of Init. FormMain_KeyDown ignores keys until then.
	/// </summary>
	private bool initialized;

	/// <summary>
	/// Taken from the paste item's image right after InitializeComponent.
	/// </summary>
	internal static Image windowIcon;

	/// <summary>
	/// Set by Terminate. Frame asserts it is still false.
	/// </summary>
	public bool terminating;
	/// <summary>
	/// Checked once in the constructor. CheckInstallationAfterSaving runs its own check on every
	/// save instead of using this field.
	/// </summary>
	private readonly bool assemblyVerified;
	/// <summary>
	/// Created in Init. GetUpdateChecker passes its current value to the UpdateChecker the first
	/// time it runs.
	/// </summary>
	private PluginLoader pluginLoader;
	private UpdateChecker updateChecker;
	private Choreography currentChoreography;
	/// <summary>
	/// Rises only in benchmark mode, where the checked increment throws rather than wrapping.
	/// </summary>
	protected long frameCount;
	/// <summary>
	/// Renderer frame times added on each benchmark frame after benchmarkStarted is set.
	/// OnBenchmarkFinished reads them.
	/// </summary>
	protected List<double> frameTimings = new List<double>();
	public bool benchmarkMode;
	/// <summary>
	/// Left null in designer mode. Init gives it to the renderer and reads the plugin folder from
	/// it. The screenshot handler reads the screenshot path from it.
	/// </summary>
	protected GlobalSettings globalSettings;
	public FireworkShow renderer;
	protected FireworkEffectLibrary effectLibrary;
	protected bool benchmarkStarted;
	/// <summary>
	/// True only while the beat editor dialog is up. Frame then passes false for resize ignoring.
	/// </summary>
	private bool modalDialogOpen;
	private RendererCommandBridge rendererBridge;

	private bool startMaximized;
	private Size savedSize;
	/// <summary>
	/// The constructor sets it to true. Frame passes it to RenderFrame unless a modal beat editor
	/// is open.
	/// </summary>
	private bool ignoringResize;

	/// <summary>
	/// Keyed by form. Frame only looks at Count, and returns at once when it is above zero.
	/// </summary>
	public static Dictionary<Form, FormTracker> openForms = new Dictionary<Form, FormTracker>();
	/// <summary>
	/// Written by UpdateWindowTitle with the title suffix it builds for an unaccepted key.
	/// </summary>
	internal static string lastErrorText = string.Empty;

	/// <summary>
	/// Owns recoverTimer, so Dispose also disposes the timer.
	/// </summary>
	private IContainer components;
	private MenuStrip mainMenu;
	private ToolStripMenuItem fileMenu;
	private ToolStripMenuItem newItem;
	private ToolStripMenuItem openItem;
	private ToolStripSeparator fileSeparator1;
	private ToolStripMenuItem saveItem;
	private ToolStripMenuItem saveAsItem;
	private ToolStripSeparator fileSeparator3;
	private ToolStripMenuItem exitItem;
	private ToolStripMenuItem editMenu;
	private ToolStripMenuItem copyItem;
	private ToolStripMenuItem pasteItem;
	private ToolStripMenuItem viewMenu;
	private MenuStrip bottomMenuStrip;
	private ToolStripMenuItem helpMenu;
	private ToolStripMenuItem configFolderItem;
	private ToolStripMenuItem toolsMenu;
	private ToolStripSeparator toolsSeparator1;
	private ToolStripMenuItem screenshotItem;
	private ToolStripMenuItem screenshotFolderItem;
	private ToolStripMenuItem effectEditorItem;
	private ToolStripSeparator toolsSeparator2;
	private ToolStripMenuItem preferencesItem;
	private ToolStripSeparator editSeparator1;
	public ToolStripMenuItem resetMortarRotationItem;
	public ToolStripMenuItem followCameraItem;
	public ToolStripMenuItem staticCameraItem;
	public ToolStripMenuItem reverseSequenceItem;
	public ToolStripMenuItem snapStepperToMusicItem;
	private ToolStripSeparator editSeparator2;
	private ToolStripMenuItem changeEffectItem;
	public ToolStripMenuItem selectAllItem;
	private ToolStripMenuItem debugMenu;
	private ToolStripMenuItem debugItem1;
	private ToolStripMenuItem clearThumbnailsItem;
	private ToolStripMenuItem debugItem4;
	private ToolStripSeparator viewSeparator2;
	private ToolStripMenuItem sceneryEditorItem;
	private ToolStripMenuItem debugItem5;
	private ToolStripMenuItem debugItem6;
	private ToolStripMenuItem debugItem7;
	private ToolStripSeparator helpSeparator1;
	private ToolStripMenuItem homePageItem;
	private ToolStripMenuItem forumItem;
	private ToolStripMenuItem demoShowsMenu;
	private ToolStripMenuItem demoShow1Item;
	private ToolStripMenuItem demoShow2Item;
	private ToolStripMenuItem demoShow3Item;
	private ToolStripMenuItem previewWindowItem;
	private ToolStripMenuItem toggleStatisticsItem;
	private ToolStripMenuItem reloadShadersItem;
	/// <summary>
	/// Ticks every 30000 ms, that is 30 s. Init enables it only after the startup show has been
	/// handled, so no autosave happens before then.
	/// </summary>
	private System.Windows.Forms.Timer recoverTimer;
	private ToolStripMenuItem checkUpdatesItem;
	private ToolStripMenuItem debugItem8;
	private ToolStripMenuItem rightMenuItem;
	private ToolStripMenuItem unusedItem1;
	private ToolStripMenuItem unusedItem2;
	private ToolStripMenuItem voltageGraphItem;
	private ToolStripMenuItem debugItem9;
	private ToolStripMenuItem debugItem10;
	private ToolStripMenuItem debugItem11;
	private ToolStripMenuItem debugItem12;
	private ToolStripMenuItem testFormItem;
	private ToolStripMenuItem debugItem13;
	private ToolStripMenuItem renderImagesItem;
	private ToolStripMenuItem uploadVideoItem;
	private ToolStripSeparator fileSeparator2;
	private ToolStripSeparator helpSeparator2;
	private ToolStripSeparator debugSeparator1;
	private ToolStripMenuItem debugItem14;
	private ToolStripMenuItem layoutMenu;
	private ToolStripSeparator debugSeparator2;
	private ToolStripMenuItem debugItem15;
	private ToolStripMenuItem hiddenOnlineItem;
	private ToolStripMenuItem debugItem16;
	/// <summary>
	/// Hidden by Init after plugins fill it. A click while Control is held makes every item whose
	/// Tag is a DataExportPlugin visible.
	/// </summary>
	private ToolStripMenuItem exportMenu;
	private ToolStripMenuItem dataExportItem;
	private ToolStripSeparator exportSeparator;
	private ToolStripMenuItem debugItem17;
	private ToolStripSeparator debugSeparator3;
	private ToolStripMenuItem randomEffectsItem;
	private ToolStripMenuItem helpButton;
	private ToolStripMenuItem creditsItem;
	private ToolStripContainer outerContainer;
	private MenuStrip topMenuStrip;
	private ToolStripMenuItem topMenuItem;
	private ToolStripMenuItem hiddenToolsItem;
	private ToolStripSeparator toolsSeparator0;
	private ToolStripMenuItem messagesItem;
	private ToolStripContainer innerContainer;
	private ToolStripMenuItem aboutItem;
	private ToolStripMenuItem testErrorReportItem;
	private ToolStripMenuItem deleteCuesItem;
	private ToolStripMenuItem editFireworkItem;
	private ToolStripMenuItem collectGarbageItem;
	private ToolStripMenuItem shareVideoItem;
	private ToolStripMenuItem isolatedStorageItem;
	private ToolStripMenuItem uploadFileItem;
	private ToolStripMenuItem onlineEffectsItem;
	private ToolStripMenuItem debugItem18;
	private ToolStripMenuItem restoreBackgroundSizeItem;
	private ToolStripMenuItem resetBackgroundSizeItem;
	private ToolStripSeparator viewSeparator1;
	private ToolStripMenuItem debugItem3;
	private ToolStripMenuItem insertTimeItem;
	private ToolStripMenuItem removeTimeItem;
	private ToolStripSeparator demoShowsSeparator;
	private ToolStripMenuItem specialShowItem;
	private ToolStripMenuItem licenseItem;
	private ToolStripMenuItem localizationTestItem;
	private ToolStripMenuItem debugItem2;
	private ToolStripMenuItem importCameraMoveItem;

	/// <summary>
	/// Used only by SetClickThrough to read the current window style before changing one bit.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
	private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

	[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
	private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

	[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	[SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "da")]
	public MainForm(bool maximized, Size size, GlobalSettings settings)
		: base(ResourceStrings.DecodeString(-412300390))
	{
		// Checked once here and used by UpdateWindowTitle.
		assemblyVerified = AssemblyVerifier.IsVerified(Assembly.GetExecutingAssembly().Location);
		// These values are stored before InitializeComponent so the branch for a maximized start
		// further down can read them.
		SetStartMaximized(maximized);
		SetSavedSize(size);
		SetIgnoringResize(true);
		// Outside the designer, the settings are kept for Init.
		if (!DesignMode)
		{
			globalSettings = settings;
		}
		// The culture is set before InitializeComponent, so ComponentResourceManager applies
		// resources for the chosen UI culture. An unknown culture name makes the CultureInfo
		// constructor throw, and nothing here catches that.
		if (!ExtensionMethodsShared.IsNullOrEmpty(GlobalSettings.CurrentUserSettings.Language))
		{
			setThreadsCultureAndUiCulture(GlobalSettings.CurrentUserSettings.Language);
		}
		InitializeComponent();
		// Must come after InitializeComponent, because pasteItem is created there.
		windowIcon = pasteItem.Image;
		Icon = ImageResources.IconResource01();
		MinimumSize = new Size(300, 350);
		// If the bold font cannot be made, the failure is ignored and the help button keeps its
		// current font.
		try
		{
			helpButton.Font = new Font(helpButton.Font, FontStyle.Bold);
		}
		catch
		{
		}
		// Shortcut keys are assigned in code after the designer resources are applied, so these
		// values take precedence over any from the resources.
		newItem.ShortcutKeys = Keys.Control | Keys.N;
		openItem.ShortcutKeys = Keys.Control | Keys.O;
		saveAsItem.ShortcutKeys = Keys.Control | Keys.Shift | Keys.S;
		saveItem.ShortcutKeys = Keys.Control | Keys.S;
		pasteItem.ShortcutKeys = Keys.Control | Keys.V;
		reverseSequenceItem.ShortcutKeys = Keys.Control | Keys.R;
		snapStepperToMusicItem.ShortcutKeys = Keys.Control | Keys.G;
		effectEditorItem.ShortcutKeys = Keys.Control | Keys.E;
		copyItem.ShortcutKeys = Keys.Control | Keys.C;
		viewMenu.ShortcutKeys = Keys.Control | Keys.Shift | Keys.F;
		hiddenToolsItem.Visible = toolsSeparator0.Visible = editFireworkItem.Visible = false;
		editFireworkItem.ShortcutKeys = Keys.Control | Keys.F2;
		importCameraMoveItem.Visible = false;
		// When a maximized start is requested, the window is first put in normal state at the
		// saved size, so restoring it later gives that size.
		if (IsStartMaximized())
		{
			WindowState = FormWindowState.Normal;
			Size = GetSavedSize();
		}
		// Read before the registration check below, which depends on it.
		errorLogText = PyroSoundEngine.read(GlobalSettings.GetInstance().ErrorFile);
		this.Text = GlobalSettings.ProductPrefix + ResourceStrings.DecodeString(-412300371)
			+ L.Loc(ResourceStrings.DecodeString(-412300381)) + ResourceStrings.DecodeString(-412300363);
		rightMenuItem.Visible = false;
		// The About item shows only when the key read from that file is accepted.
		bool registered = ActivationForm.IsKeyAccepted(errorLogText);
		aboutItem.Visible = registered;
	}

	/// <summary>
	/// The effect of the effect file given on the command line, read as the library reads its
	/// files, and put into the library; null when there is none, or when it cannot be read, which
	/// is then listed with the library's load failures.
	/// </summary>
	private FireworkEffect LoadPendingEffect(List<FireworkEffectLibrary.LoadFailure> failures)
	{
		// With no effect file pending, no load is tried and no failure is recorded.
		if (string.IsNullOrEmpty(pendingFileName))
		{
			return null;
		}
		try
		{
			// Any exception from loading, from the version check or from adding goes to the catch.
			// If the version check throws, the effect is not added and its path is listed with the
			// library's own failures.
			FireworkEffect effect = FireworkEffect.LoadFromFile(pendingFileName);
			GlobalSettings.CheckVersionMismatch(effect);
			effectLibrary.AddOrOverwrite(effect);
			return effect;
		}
		catch (Exception exc)
		{
			failures.Add(new FireworkEffectLibrary.LoadFailure(pendingFileName, exc));
			return null;
		}
	}

	public bool IsStartMaximized()
	{
		return startMaximized;
	}

	public void SetStartMaximized(bool newVal)
	{
		startMaximized = newVal;
	}

	public Size GetSavedSize()
	{
		return savedSize;
	}

	public void SetSavedSize(Size newVal)
	{
		savedSize = newVal;
	}

	/// <summary>
	/// Valid only after Init has created sessionHost. Before that, the dereference throws.
	/// </summary>
	protected Choreography GetChoreography()
	{
		return sessionHost.session.ShortcutDispatcher.GetChoreography();
	}

	private UpdateChecker GetUpdateChecker()
	{
		// Built lazily with GetMachineFingerprint. The files are hashed on the first call only,
		// even if pluginLoader changes later.
		if (updateChecker == null)
		{
			// Built on first use, so the fingerprint files are hashed once per run.
			updateChecker = new UpdateChecker(pluginLoader, GetMachineFingerprint());
		}
		return updateChecker;
	}

	private static void setThreadsCultureAndUiCulture(string cultureName)
	{
		// One CultureInfo object is used for both the formatting culture and the UI culture.
		Thread.CurrentThread.CurrentUICulture =
			Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(cultureName);
	}

	/// <summary>
	/// The hub is refreshed before the fronts pane. Before the renderer exists, only the hub is
	/// refreshed.
	/// </summary>
	private void OnViewstateSelectionChanged(CueList selection)
	{
		choreographyHub.Refresh(selection);
		if (renderer != null)
		{
			// CueList.Single() gives null unless exactly one cue is selected; null clears the pane.
			sessionHost.session.FrontsPane.ShowViewstate(selection.Single(), effectLibrary, renderer.thumbnailCache, choreographyHub, this);
		}
	}

	/// <summary>
	/// Registered on each loaded show's BeforeSaving. Playback stops and effects are freed before
	/// the show is written, then a full collection reclaims their memory.
	/// </summary>
	private void OnBeforeSaving()
	{
		renderer.sequencer.Stop();
		renderer.FreeEffects();
		GC.Collect();
	}

	/// <summary>
	/// Shows a hint for 3D cues added outside recording. While the fronts pane is active, a new
	/// front element or auto sequence takes the selected front.
	/// </summary>
	private void OnItemAdded(Cue cue)
	{
		// The tip is shown only for firework cues and auto sequences, and only while the sequencer
		// exists and is not recording.
		if ((cue is FireworkCue || cue is AutoSequence) && renderer.sequencer != null && !renderer.sequencer.IsRecording())
		{
			GlobalSettings.CurrentUserSettings.Help.AfterInserting3DCue.ShowInsertingTip(sessionHost.session.Renderer);
		}
		if (sessionHost.session.FrontsPane.IsActive())
		{
			// A front element returns early, so the auto sequence branch runs only for cues that
			// are not front elements.
			IFrontElement frontElement = cue as IFrontElement;
			AutoSequence autoSequence = cue as AutoSequence;
			Front front = sessionHost.session.FrontsPane.GetSelectedFront();
			if (frontElement != null)
			{
				frontElement.Front = front;
				return;
			}
			if (autoSequence != null)
			{
				// An auto sequence has no single front, so both its start and its end take the
				// selected front.
				autoSequence.Start.Front = autoSequence.End.Front = front;
			}
		}
	}

	/// <summary>
	/// The new file name is not used here. The title is rebuilt from the current show's file name.
	/// </summary>
	private void didSetFilename(string filename)
	{
		UpdateWindowTitle();
	}

	/// <summary>
	/// Builds the title as the show's readable file name, a separator, the product prefix,
	/// ProductName and a license suffix. It leaves the title as it was while the recovery file name
	/// is active.
	/// </summary>
	protected void UpdateWindowTitle()
	{
		// The title is left alone while the document is the autosave recovery file. That file name
		// is only set briefly by OnRecoverTimerTick.
		if (GetChoreography() != null && GetChoreography().FileName == GlobalSettings.GetInstance().RecoverFilename)
		{
			return;
		}
		string licenseInfo = string.Empty;
		bool registered = ActivationForm.IsKeyAccepted(errorLogText);
		// ProductName is reset on every call and then possibly overwritten, so it always matches
		// the current license state.
		GlobalSettings.ProductName = ResourceStrings.DecodeString(-412300725);
		if (registered)
		{
			string version = LicenseCheck.GetVerifiedVersion();
			// An empty verified version counts as outdated, except in portable mode. Either that
			// or a failed assembly check gives the short suffix.
			bool outdated = !GlobalSettings.IsPortableMode && version == string.Empty;
			if (outdated || !assemblyVerified)
			{
				licenseInfo = ResourceStrings.DecodeString(-412300710) + L.Loc(ResourceStrings.DecodeString(-412300717)) + ResourceStrings.DecodeString(-412303241);
				// A decoded prefix with the number 100 appended.
				GlobalSettings.ProductName = ResourceStrings.DecodeString(-412300704) + 100;
			}
			else
			{
				// For a registered and verified copy, the suffix is a separator followed by the
				// verified version.
				licenseInfo = ResourceStrings.DecodeString(-412301973) + version;
			}
		}
		else
		{
			// clockBinary holds a DateTime's binary form XORed with ClockKey. Its hour, minute and
			// second are shown as the time left, so 00:12:05 reads as twelve minutes five seconds.
			DateTime remaining = DateTime.FromBinary(clockBinary ^ ClockKey);
			// All three clock fields use the same decoded format and separator.
			string format = ResourceStrings.DecodeString(-412300800);
			string separator = ResourceStrings.DecodeString(-412300775);
			licenseInfo = ResourceStrings.DecodeString(-412300710) + L.Loc(ResourceStrings.DecodeString(-412300683)) + ResourceStrings.DecodeString(-412302014)
				+ remaining.Hour.ToString(format) + separator + remaining.Minute.ToString(format) + separator + remaining.Second.ToString(format)
				+ ResourceStrings.DecodeString(-412301973) + L.Loc(ResourceStrings.DecodeString(-412300783)) + ResourceStrings.DecodeString(-412303241);
			// Keeps the unregistered suffix for other code to read.
			lastErrorText = licenseInfo;
			// Built from decoded pieces with the numbers 3, 2 and 100 between them.
			GlobalSettings.ProductName = ResourceStrings.DecodeString(-412300767) + 3 + ResourceStrings.DecodeString(-412300746) + 2
				+ ResourceStrings.DecodeString(-412300746) + 100;
		}
		// ProductName is never left null, because it is concatenated into the window title below.
		GlobalSettings.ProductName = GlobalSettings.ProductName ?? string.Empty;
		// The help button shows only when the key is not accepted.
		helpButton.Visible = !registered;
		this.Text = GetChoreography().HumanReadableFilename + ResourceStrings.DecodeString(-412300371) + GlobalSettings.ProductPrefix
			+ ResourceStrings.DecodeString(-412301973) + GlobalSettings.ProductName + licenseInfo;
	}

	public bool IsIgnoringResize()
	{
		return ignoringResize;
	}

	public void SetIgnoringResize(bool newVal)
	{
		ignoringResize = newVal;
	}

	public void SetClickThrough(bool actualSet)
	{
		// GWL_STYLE is -16 and 0x08000000 is WS_DISABLED. Passing true clears the bit so the
		// window takes input; passing false sets it. The other style bits are kept.
		SetWindowLong(this.Handle, -16, GetWindowLong(this.Handle, -16) & ~0x08000000 | (actualSet ? 0 : 0x08000000));
	}

	/// <summary>
	/// The renderer is shut down before the update check. An update checker that was never built is
	/// created here.
	/// </summary>
	public virtual void Terminate()
	{
		terminating = true;
		if (renderer != null)
			renderer.Shutdown();
		// Update checks at shutdown are best effort, and an InvalidOperationException is ignored.
		try
		{
			GetUpdateChecker().CheckForUpdatesAutomatically();
		}
		catch (InvalidOperationException)
		{
		}
		Contract.Assert(terminating);
	}

	/// <summary>
	/// Only Left and Right are sent to the dispatcher. Every key, arrows included, still goes to
	/// the base handling, so menu shortcuts keep working.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// Arrow keys go to the dispatcher and then still go on to normal handling.
		if (keyData == Keys.Left || keyData == Keys.Right)
		{
			sessionHost.session.ShortcutDispatcher.HandleArrowKey(keyData);
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	/// <summary>
	/// Gets keys meant for child controls too, because InitializeComponent sets KeyPreview.
	/// </summary>
	void FormMain_KeyDown(object sender, KeyEventArgs e)
	{
		if (sessionHost != null && initialized)
		{
			sessionHost.session.HandleKeyDown(e, this);
		}
	}

	public bool Run
	{
		// Always true. Nothing in this class sets it to false.
		get { return true; }
	}

	/// <summary>
	/// Returns false when the effect library folders throw an IOException or a graphics exception
	/// is caught. Any other exception leaves Init.
	/// </summary>
	[SuppressMessage("Microsoft.Reliability", "CA2000", Justification = "Transfer of Ownership")]
	[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	/// <summary>
	/// Initialize the whole program
	/// </summary>
	public virtual bool Init()
	{
		try
		{
			LicenseCheck.StartVerificationThread();
			// The popup is shown only when the key file text is not empty, the copy is not
			// registered, no show path was given, and the program is not in portable mode.
			if (!ExtensionMethodsShared.IsNullOrEmpty(errorLogText)
				&& !LicenseCheck.IsRegistered()
				&& ExtensionMethodsShared.IsNullOrEmpty(lastShowPath)
				&& !GlobalSettings.IsPortableMode)
			{
				LicenseCheck.ShowPopupAndCloseIfNecessary();
			}

			// Collects messages from effect load failures and from WorldRepository.Initialize. It
			// is shown in one log window near the end of Init.
			string errors = string.Empty;
			FireworkEffect pendingEffect = null;
			try
			{
				List<FireworkEffectLibrary.LoadFailure> failedToLoadEffects = new List<FireworkEffectLibrary.LoadFailure>();
				// The constructor adds a LoadFailure to the list for each effect it cannot read,
				// and the pending effect adds to the same list.
				effectLibrary = new FireworkEffectLibrary(GlobalSettings.GetInstance().EffectLibraryLocations, GlobalSettings.GetInstance().UserEffectPath, failedToLoadEffects);
				pendingEffect = LoadPendingEffect(failedToLoadEffects);
				// Effects that fail to load do not stop startup. Their paths are gathered into
				// errors, shown at the end of Init, and written in full to the log file.
				if (failedToLoadEffects.Count > 0)
				{
					errors += L.Loc(ResourceStrings.DecodeString(-412300579)) + Environment.NewLine
						+ string.Join(Environment.NewLine, failedToLoadEffects.Select(a => a.GetFilePath()).ToArray())
						+ Environment.NewLine + Environment.NewLine;

					// If the log file cannot be written, an error is shown and startup goes on.
					string filename = GlobalSettings.GetInstance().EffectLoadErrorLogfile;
					try
					{
						File.WriteAllText(filename, string.Join(Environment.NewLine, failedToLoadEffects.Select(a => a.ToString()).ToArray()));
					}
					catch (IOException e)
					{
						Dialogs.ShowError(ResourceStrings.DecodeString(-412300569) + filename + ResourceStrings.DecodeString(-412300629) + e.Message, null);
					}
				}
			}
			catch (IOException e)
			{
				Dialogs.ShowError(ResourceStrings.DecodeString(-412297916) + Environment.NewLine + e.Message, null);
				return false;
			}
			// Model and world data are set up before the layout and renderer that may use them.
			// World errors are appended to errors by ref.
			ModelLibrary.Init();
			WorldRepository.Initialize(ref errors);

			LazyThumbnailCache thumbcache;
			using (DiagnosticsInfo.MeasureMemory(MemoryStatType.ThumbnailCache))
			{
				thumbcache = new LazyThumbnailCache(GlobalSettings.ThumbnailSize, ColorDepth.Depth24Bit);
				// The shared cache is read only when the file exists. Otherwise the cache starts
				// empty.
				if (File.Exists(GlobalSettings.SharedCachePath))
				{
					try
					{
						thumbcache.LoadEntries(GlobalSettings.SharedCachePath, effectLibrary);
					}
					catch (Exception e)
					{
						// Only read, cast and access errors on the shared thumbnail cache are
						// reported and skipped. Any other exception is rethrown.
						if (e is IOException || e is InvalidCastException || e is UnauthorizedAccessException)
						{
							Dialogs.ShowInfo(GUIExtensionMethods.MyFormat(L.Loc(ResourceStrings.DecodeString(-412297886)), new object[] { GlobalSettings.SharedCachePath }));
						}
						else
						{
							throw;
						}
					}
				}
			}

			// The editor host gets the main menu, library and this thumbnail cache. The layout
			// manager that owns the session is built on top of it.
			FrontsEditorHost editorHost = new FrontsEditorHost(mainMenu, effectLibrary, thumbcache, this);
			sessionHost = new MainLayoutManager(this, editorHost, GlobalSettings.CurrentUserSettings.GeneralUISettings);
			sessionHost.session.ShortcutDispatcher.AddChoreographyLoadedHandler(sessionHost.session.FrontsPane.OnChoreographyLoaded);
			// Runs on every show load. The old show's events are unhooked before the new one's are
			// hooked, so each handler is attached to one show only.
			sessionHost.session.ShortcutDispatcher.AddChoreographyLoadedHandler((Choreography choreo) =>
			{
				// The renderer is created further down, but this handler first runs when a show
				// loads, which happens after that.
				renderer.Pause();
				// The same arguments, built from the new show and its spec's filtered effects, go
				// both to the old spec's undo and to the new spec's apply.
				Choreography.Specification.UIModArgs modArgs = new Choreography.Specification.UIModArgs(sessionHost.session.FrontsPane, choreo,
					choreo.Spec.Filter(effectLibrary.Items, 0, null));
				if (currentChoreography != null)
				{
					currentChoreography.FileNameChanged -= didSetFilename;
					currentChoreography.ItemAdded -= OnItemAdded;
					currentChoreography.BeforeSaving -= OnBeforeSaving;
					currentChoreography.Spec.UndoUIModifications(modArgs);
				}
				choreo.FileNameChanged += didSetFilename;
				choreo.ItemAdded += OnItemAdded;
				choreo.BeforeSaving += OnBeforeSaving;
				choreo.Spec.DoUIModifications(modArgs);

				UpdateWindowTitle();

				// The scenery editor item follows the new show's spec. The voltage graph item is
				// enabled only for one spec type.
				sceneryEditorItem.Enabled = choreo.Spec.AllowSceneryEditor;
				voltageGraphItem.Enabled = choreo.Spec.T == Choreography.Specification.Type.FeuxDeChantilly2011;

				// The renderer takes the show and its environment before the hub is switched.
				renderer.SetChoreography(choreo);
				renderer.SetEnvironment(choreo.Environment);
				choreographyHub.SetChoreography(choreo);
				// The new show's selection handler is attached, then called once with the current
				// selection, so the panes fill at once.
				choreo.ChViewstate.AddSelectionChangedHandler(OnViewstateSelectionChanged);
				OnViewstateSelectionChanged(choreo.ChViewstate.Selection);
				// The selection handler of the old show is removed only after the new one is
				// attached, and currentChoreography is switched last.
				if (currentChoreography != null)
				{
					currentChoreography.ChViewstate.RemoveSelectionChangedHandler(OnViewstateSelectionChanged);
				}
				currentChoreography = choreo;
			});

			// Benchmark mode passes the flag twice: once negated and once as is.
			renderer = new FireworkShow(effectLibrary, globalSettings, !benchmarkMode, this.Handle, thumbcache, benchmarkMode);
			rendererBridge = new RendererCommandBridge(renderer);
			// The router is connected at the end of this wiring, once the hub can supply its cue
			// command source.
			CueCommandRouter commandRouter = new CueCommandRouter();
			using (DiagnosticsInfo.MeasureMemory(MemoryStatType.EffectSelector))
			{
				// With no effect given, the selector's callback opens the effect editor empty,
				// using the saved window state.
				sessionHost.effectSource = new EffectSelector(effectLibrary, renderer.thumbnailCache,
					() => sessionHost.OpenEffectEditor(renderer, null, IsStartMaximized(), GetSavedSize()));
			}
			choreographyHub = new ChoreographyHub(renderer.sequencer, sessionHost.session.ShortcutDispatcher, sessionHost.effectSource, renderer,
				sessionHost.session.FrontsPane, sessionHost.session);
			sessionHost.session.ShortcutDispatcher.AddOpenEffectEditorHandler((EffectIdentifier effect) =>
			{
				sessionHost.OpenEffectEditor(renderer, effect, IsStartMaximized(), GetSavedSize());
			});
			sessionHost.session.ShortcutDispatcher.AddEditBeatsHandler(OnEditBeats);
			// Each command is bound both to its menu item and to the dispatcher.
			choreographyHub.snapStepperToMusicCommand.Bind(snapStepperToMusicItem, sessionHost.session.ShortcutDispatcher);
			choreographyHub.selectAllCommand.Bind(selectAllItem, sessionHost.session.ShortcutDispatcher);
			choreographyHub.resetMortarRotationCommand.Bind(resetMortarRotationItem, sessionHost.session.ShortcutDispatcher);
			choreographyHub.reverseSequenceAction.Bind(reverseSequenceItem, sessionHost.session.ShortcutDispatcher);
			choreographyHub.GetChangeEffectCommand().Bind(changeEffectItem, sessionHost.session.ShortcutDispatcher);
			choreographyHub.deleteCommand.Bind(deleteCuesItem, sessionHost.session.ShortcutDispatcher);
			choreographyHub.editFireworkCommand.Bind(editFireworkItem, sessionHost.session.ShortcutDispatcher);
			choreographyHub.pasteBinder.Bind(pasteItem, sessionHost.session.ShortcutDispatcher);
			// The dispatcher is initialized only after all its handlers are added and the menu
			// commands are bound.
			sessionHost.session.ShortcutDispatcher.Initialize(commandRouter, effectLibrary, this, rendererBridge, choreographyHub);
			sessionHost.SelectDefaultLayout();
			sessionHost.BuildLayoutMenu(layoutMenu);
			sessionHost.AddLayoutChangedHandler((MainLayoutManager.LayoutChangedArgs args) =>
			{
				choreographyHub.OnLayoutChanged(args);
			});
			// OnExportFinished runs when the renderer finishes recording a video.
			renderer.AddRecordingFinished(new FireworkShow.FinishedHandler(OnExportFinished));
			sessionHost.session.GetFrontsEditor().AfterMovingAnyFrontViaSlider += OnFrontMovedViaSlider;
			commandRouter.Connect(rendererBridge, choreographyHub.GetCueCommandSource());
			// The renderer becomes the session's active context before any show is loaded.
			sessionHost.activeContext = renderer;

			// commandArgs must be set before Init. A null array throws here.
			if (commandArgs.Length == 2 && commandArgs[0] == ResourceStrings.DecodeString(-412297973))
			{
				EffectRenamer.RenameByAuthor(renderer.GetEffectLibrary(), commandArgs[1]);
			}
			// Portable mode hides the online and demo-related items and shows the license item.
			if (GlobalSettings.IsPortableMode)
			{
				aboutItem.Visible = false;
				licenseItem.Visible = true;
				forumItem.Visible = false;
				specialShowItem.Visible = false;
				demoShowsSeparator.Visible = false;
				onlineEffectsItem.Visible = false;
			}
			// The title is set once here, before any show is loaded, and again by the show-loaded
			// handler.
			UpdateWindowTitle();
			// Plugins fill the export menu, which is then hidden along with hiddenOnlineItem.
			pluginLoader = new PluginLoader(globalSettings.PluginDirectory_DataExport);
			pluginLoader.FillMenu(exportMenu, GetChoreography, effectLibrary);
			hiddenOnlineItem.Visible = exportMenu.Visible = false;

			//load the last used show
			if (string.IsNullOrEmpty(lastShowPath))
			{
				// With no path given, the last opened show is used if it still exists, otherwise
				// demo show 1.
				if (!string.IsNullOrEmpty(GlobalSettings.CurrentUserSettings.LastOpenedShow) && File.Exists(GlobalSettings.CurrentUserSettings.LastOpenedShow))
				{
					lastShowPath = GlobalSettings.CurrentUserSettings.LastOpenedShow;
				}
				else
				{
					lastShowPath = GlobalSettings.GetInstance().DemoShow1;
				}
			}
			// Benchmark mode always replaces any chosen show with one of two fixed files.
			if (benchmarkMode)
			{
				// The first fixed file is preferred if it exists. Otherwise the second is used
				// without checking.
				if (File.Exists(ResourceStrings.DecodeString(-412297955)))
				{
					lastShowPath = ResourceStrings.DecodeString(-412297955);
				}
				else
				{
					lastShowPath = ResourceStrings.DecodeString(-412297951);
				}
			}
			try
			{
				// When pendingFileName is set, no show is loaded here.
				if (string.IsNullOrEmpty(pendingFileName))
				{
					if (File.Exists(lastShowPath))
					{
						sessionHost.session.ShortcutDispatcher.LoadFromFile(effectLibrary, lastShowPath, false);
						// With keepRecoverFile off, the loaded show has no file name, so a save
						// asks for a new path.
						if (!keepRecoverFile)
						{
							GetChoreography().FileName = string.Empty;
						}
					}
					else if (showLoadErrors)
					{
						Dialogs.ShowError(L.Get(ResourceStrings.DecodeString(-412297779), string.Empty) + ResourceStrings.DecodeString(-412302727) + lastShowPath, null);
					}
				}
			}
			catch (Exception e)
			{
				if (showLoadErrors)
				{
					Dialogs.ShowException(L.Get(ResourceStrings.DecodeString(-412297774), string.Empty) + ResourceStrings.DecodeString(-412302727) + lastShowPath, e);
				}
			}
			recoverTimer.Enabled = true;

			// Effect and world load problems are shown together, after the show load, in one log
			// window.
			if (errors.Length > 0)
			{
				LogOutput.Show(ResourceStrings.DecodeString(-412297729), errors);
			}
			// The saved layout is restored before the renderer starts drawing into the editor
			// host's render target.
			sessionHost.RestoreActiveLayout();
			renderer.Initialize(editorHost.Renderer, new RenderCallbacks());
			if (scriptHost != null)
			{
				scriptHost.Start(new FrameContext(renderer, this));
			}
			// Set last. Key input is ignored until the whole of Init has succeeded.
			initialized = true;
			// The pending effect's editor opens only after initialized is set, so keys work inside
			// it.
			if (pendingEffect != null)
			{
				sessionHost.OpenEffectEditor(renderer, pendingEffect.Identifier, IsStartMaximized(), GetSavedSize());
			}
		}
		catch (SlimCapsNotSupportedException e)
		{
			using (ErrorReportingForm form = new ErrorReportingForm(L.Loc(ResourceStrings.DecodeString(-412297844)),
				e, null, L.Loc(ResourceStrings.DecodeString(-412297840))))
			{
				form.shouldZalraLixSendMessageLabel.Text = L.Loc(ResourceStrings.DecodeString(-412297808));
				form.whatDidYouDoLabel.Text = L.Loc(ResourceStrings.DecodeString(-412298155));
				form.ShowDialog();
			}
			return false;
		}
		catch (SlimInitException e)
		{
			Dialogs.LogException(e);
			Dialogs.ShowError(ResourceStrings.DecodeString(-412298143) + Environment.NewLine + ResourceStrings.DecodeString(-412297392), null);
			SystemActions.OpenSupportPage();
			return false;
		}
		catch (SlimDX.SlimDXException e)
		{
			Dialogs.ShowException(L.Loc(ResourceStrings.DecodeString(-412297844)), e);
			return false;
		}
		return true;
	}

	internal static string GetMachineFingerprint()
	{
		// The fingerprint is the base64 MD5 of the main executable, a fixed separator, and the MD5
		// of the first loaded module whose name matches, if there is one.
		ProcessModule module = Process.GetCurrentProcess().Modules.Cast<ProcessModule>()
			.FirstOrDefault(m => m.FileName.ToLower().Contains(ResourceStrings.DecodeString(-412291959)));
		// MainModule is the process's executable. The separator is added even when no module
		// matches, so the fingerprint always ends with it or with a second hash.
		string fingerprint = HashFile(Process.GetCurrentProcess().MainModule.FileName) + ResourceStrings.DecodeString(-412297410);
		if (module != null)
		{
			fingerprint += HashFile(module.FileName);
		}
		return fingerprint;
	}

	/// <summary>
	/// The whole file is hashed as a stream. The 16-byte MD5 becomes a 24-character base64 string,
	/// padding included.
	/// </summary>
	private static string HashFile(string path)
	{
		using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
		using (FileStream stream = File.OpenRead(path))
		{
			return Convert.ToBase64String(md5.ComputeHash(stream), Base64FormattingOptions.None);
		}
	}

	private void OnShowMessagesClick(object sender, EventArgs e)
	{
		Choreography.ShowMessage();
	}

	private void OnFrontMovedViaSlider()
	{
		// Shows the drag tip over the document's render control after a front is moved with a
		// slider.
		GlobalSettings.CurrentUserSettings.Help.YouCanAlsoDragFronts.ShowDragTip(sessionHost.session.Document.GetRenderControl());
	}

	/// <summary>
	/// Called when recording ends. The settings flags decide what follows a success: PreviewEnabled
	/// passes the file to YoutubeUploader.UploadVideo, ExportAudio passes it to FBUploader.DoIt
	/// with the temp folder, and ValidateOutput shows a link popup, or an info box when no output
	/// file was made.
	/// </summary>
	private void OnExportFinished(bool succeeded, string outputFile, string message, VideoExportSettings settings)
	{
		if (succeeded)
		{
			// The capture latch is held while the results are handled, and released at the end of
			// the using block.
			using (ZalraLixShared.Latch.SuspendLatchToken token = renderer.captureLatch.GetToken())
			{
				if (settings != null)
				{
					if (settings.PreviewEnabled)
					{
						YoutubeUploader.UploadVideo(outputFile);
					}
					if (settings.ExportAudio)
					{
						FBUploader.DoIt(outputFile, settings.TempFolder);
					}
					if (settings.ValidateOutput)
					{
						if (ExtensionMethodsShared.IsNullOrEmpty(outputFile))
						{
							MessageBox.Show(L.Loc(ResourceStrings.DecodeString(-412297418)), ResourceStrings.DecodeString(-412297271),
								MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						else
						{
							using (LinkInfoPopup popup = new LinkInfoPopup(outputFile, settings.TempFolder))
							{
								popup.ShowDialog();
							}
						}
					}
				}
				else
				{
					// With no settings, a plain info box is shown with the video form as its
					// owner.
					MessageBox.Show(sessionHost.videoForm, L.Loc(ResourceStrings.DecodeString(-412297260)), L.Loc(ResourceStrings.DecodeString(-412297247)),
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}
		// Runs after success and failure alike: playback pauses and the progress form closes.
		renderer.Pause();
		if (sessionHost.videoForm != null)
		{
			sessionHost.videoForm.Close();
		}
	}

	/// <summary>
	/// Does one pass of the main loop. It returns early while tracked forms are open, while the
	/// renderer is disposed or while an error report form is open. It then checks the clock, runs
	/// the script, renders, advances any export and throttles. It assumes Init has succeeded.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "iMin")]
	[SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.GC.Collect", Justification = "Just for debug, so I can accurately judge the memory usage")]
	[SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
	[SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
	[SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "cpuUsage")]
	public virtual void Frame()
	{
		// No frame is drawn while any tracked form is open or the renderer is suspended.
		if (openForms.Count > 0)
			return;
		if (renderer.IsDisposed())
			return;

		Contract.Assert(renderer.GetRenderer() != null);
		Contract.Assert(!terminating);

		// Benchmark frames are counted before the error form check, so they are counted even when
		// nothing is drawn.
		if (benchmarkMode)
		{
			// checked makes an overflow throw instead of wrapping.
			frameCount = checked(frameCount + 1L);
			if (benchmarkStarted)
			{
				frameTimings.Add(renderer.GetFrameTime());
			}
		}
		if (ErrorReportingForm.AnyInstanceOpen)
			return;
		if (renderer == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297295));
		if (sessionHost.session.ShortcutDispatcher == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297661));
		if (GlobalSettings.CurrentUserSettings == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297604));

		// Runs on about one frame in a hundred, and only when no frames are waiting. This keeps
		// the timer read and the title refresh off most frames.
		if (renderer.GetPendingFrameCount() == 0 && MyRandom.GetIntWithoutCache(100) == 0)
		{
			if (cpuTimer == null)
			{
				cpuTimer = new GlobalTimer();
			}
			// Seconds, with sub-second precision, read from the lazily created timer.
			double curTimeInSec = cpuTimer.CurrentTimeExact;
			// While no window of the app is active, or a video is exporting, only the reference
			// time moves forward. That span is never taken off the clock.
			if (Form.ActiveForm == null || renderer.IsExportingVideo())
			{
				lastTimerValue = (float)curTimeInSec;
			}
			else
			{
				DateTime then = DateTime.FromBinary(clockBinary ^ ClockKey);

				// A clock of 00:00:00 means the time is used up. The key file is read again, and
				// the dialog is shown only if that key is still not accepted.
				if (then.Hour == 0 && then.Minute == 0 && then.Second == 0)
				{
					if (GlobalSettings.GetInstance() == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297702));
					// The key file is read again, because the license dialog may have been used
					// since the last read.
					errorLogText = PyroSoundEngine.read(GlobalSettings.GetInstance().ErrorFile);
					if (!ActivationForm.IsKeyAccepted(errorLogText))
					{
						// ThreadedLoading goes through a local so the dialog can change it by ref.
						bool threadedLoading = PyroSoundEngine.ThreadedLoading;
						Dialogs.ShowTrialExpired(ref threadedLoading);
						PyroSoundEngine.ThreadedLoading = threadedLoading;
					}
					// The title is refreshed whether or not the key was accepted, so a newly
					// accepted key removes the clock.
					UpdateWindowTitle();
				}
				else
				{
					try
					{
						// Takes the real seconds since the last sample off the clock. For example,
						// 00:10:00 with 30 s elapsed becomes 00:09:30.
						then = then.AddSeconds(-(curTimeInSec - lastTimerValue));
					}
					catch (ArgumentOutOfRangeException)
					{
						// If the subtraction would go below DateTime.MinValue, the clock is pinned
						// at 00:00:00. The next sample then takes the used-up branch.
						then = new DateTime(1, 1, 1, 0, 0, 0);
					}

					lastTimerValue = (float)curTimeInSec;
					// Stored XORed again, so clockBinary always holds the encoded form that the
					// reads above expect.
					clockBinary = then.ToBinary() ^ ClockKey;
					// After each update, the newly encoded clock value is passed to
					// PyroSoundEngine.GetCPUUsage.
					PyroSoundEngine.GetCPUUsage(clockBinary);
					UpdateWindowTitle();
				}
			}
		}
		// The script sees each frame before the global timer advances and the frame renders.
		if (scriptHost != null)
		{
			scriptHost.OnFrame(new FrameContext(renderer, this));
		}
		renderer.AdvanceGlobalTimer();
		if (renderer.GetRenderer() == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297668));
		if (renderer.GetRenderer().renderOptions == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297529));
		if (sessionHost == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297493));

		bool editorVisible = sessionHost.effectEditor != null && sessionHost.effectEditor.Visible;
		bool previewVisible = sessionHost.previewForm != null && sessionHost.previewForm.Visible;
		bool showOverlays = renderer.GetRenderer().renderOptions.showOverlays;
		// While the effect editor is shown, the renderer's current camera is activated on the
		// render camera binding.
		if (editorVisible && renderer.camera != null)
		{
			renderer.camera.GetCurrentCamera().Activate(renderer.GetRenderer().cameraBinding);
		}
		// frameCount only rises in benchmark mode, so only there does it reach 2. It is then reset
		// so timings start from frame 0, and playback is started with OnBenchmarkFinished as the
		// callback.
		if (!benchmarkStarted && frameCount == 2L)
		{
			frameCount = 0L;
			benchmarkStarted = true;
			if (benchmarkMode)
			{
				choreographyHub.viewContext.Execute(new ViewContext.CameraCommand());
				renderer.sequencer.Play(OnBenchmarkFinished);
			}
		}
		// The resize flag passed to RenderFrame is worked out here.
		bool ignoreResize = IsIgnoringResize();
		// A modal beat editor forces resize handling on, whatever the stored flag says.
		if (modalDialogOpen)
		{
			ignoreResize = false;
		}
		// When the key file text equals one fixed decoded string, Close is called. The rest of
		// this pass still runs.
		if (errorLogText == ResourceStrings.DecodeString(-412297504))
		{
			this.Close();
		}

		Choreography choreography = GetChoreography();
		if (choreography == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297480));
		if (choreography.Fronts == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297593));
		if (choreography.FrontsViewstate == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297555));
		if (renderer.sequencer == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412298936));

		AdapterHost adapterHost = choreography;
		// The show's modules are synced to its adapter on every frame, before rendering.
		adapterHost.GetAdapter().SyncModules(choreography.Modules);

		// The 3D view shows the show's camera: its camera moves at the playhead while it follows
		// them, else its static camera. The effect editor and the world editor have their own.
		if (!editorVisible && !previewVisible)
		{
			if (choreography.ActiveCam == Choreography.ActiveCamEnum.Moving)
				cameraPlayer.Apply(choreography, renderer.GetRenderer());
			else
				choreography.StaticCamera.Activate(renderer.GetRenderer().cameraBinding);
		}

		Choreographer frontsPane = sessionHost.session.FrontsPane;
		bool recording = renderer.sequencer.IsRecording();
		// While recording, fronts are passed as null and highlighting and dimensions are off.
		// During an export the time text is empty, so none of these show up in the video.
		ViewSettings viewSettings = new ViewSettings(
			sessionHost.session.ShortcutDispatcher.GetSelection(),
			recording ? null : choreography.Fronts,
			frontsPane.IsActive(),
			frontsPane.IsActive() || frontsPane.IsHighlighting() || GlobalSettings.CurrentUserSettings.AlwaysShowFrontNames,
			frontsPane.IsHighlighting() && !recording,
			choreography.FrontsViewstate,
			choreography.ModulesViewstate,
			choreography.Modules,
			renderer.GetRenderer().renderPipeline,
			GlobalSettings.CurrentUserSettings.ShowDimensionsInShowEditor && !recording,
			GlobalSettings.CurrentUserSettings.ShowTimeIn3DWindow && !renderer.IsExportingVideo() ? choreography.PlaybackPosition_NicelyFormatted : string.Empty);

		renderer.RenderFrame(viewSettings, choreography, ignoreResize, editorVisible, sessionHost.videoForm, showOverlays,
			editorVisible | previewVisible, sessionHost.effectEditor != null ? sessionHost.effectEditor.PreviewControl : null);

		// Effects waiting to load are simulated at once, during this frame. The progress bar
		// appears only if the work takes more than 1 s.
		if (renderer.GetPendingEffects().Count > 0)
		{
			using (LoadingBAr progressBar = new LoadingBAr(L.Loc(ResourceStrings.DecodeString(-412298923)) + ResourceStrings.DecodeString(-412300363)))
			{
				progressBar.ShowOnProgressChangedIfMoreThanXSecondsElapsed = 1f;
				renderer.SimulatePendingEffects(progress => progressBar.SetProgress(progress));
			}
		}

		if (renderer.IsExportingVideo())
		{
			if (renderer.sequencer == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412298936));
			// While exporting, each frame logs the recording state, the waiting frame count and
			// whether the engine has pending effects.
			Dialogs.Log.Write(ResourceStrings.DecodeString(-412298887) + renderer.sequencer.IsRecording()
				+ ResourceStrings.DecodeString(-412298989) + renderer.GetPendingFrameCount()
				+ ResourceStrings.DecodeString(-412298952) + renderer.GetRenderer().HasPendingEffects());
			if (!renderer.sequencer.IsRecording())
			{
				// The export stops once recording has ended and either the exporter is idle, or no
				// frames are waiting and the engine is not busy.
				if (!renderer.exporter.IsRunning || renderer.GetPendingFrameCount() == 0 && !renderer.GetRenderer().HasPendingEffects())
				{
					// The true argument marks the export as finished rather than cancelled, which
					// is what leads to the success handling.
					renderer.StopVideoExport(true, sessionHost.videoForm, string.Empty);
				}
			}
			else if (sessionHost.videoForm != null)
			{
				if (sessionHost.session == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412298816));
				if (sessionHost.session.ShortcutDispatcher == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412297661));
				Choreography exported = sessionHost.session.ShortcutDispatcher.GetChoreography();
				if (exported == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412298772));

				float progress;
				if (exported.Duration > 0f)
				{
					// For example, 30 s into a 120 s show gives 0.25. A show of zero length counts
					// as done (1).
					progress = exported.PlaybackPosition / exported.Duration;
				}
				else
				{
					progress = 1f;
				}
				if (renderer.exporter == null) throw new NullReferenceException(ResourceStrings.DecodeString(-412298854));

				// Smoke and shadows each pick one of two localized words for the on or off state.
				string smoke = GlobalSettings.CurrentUserSettings.SmokeEnabled ? L.Loc(ResourceStrings.DecodeString(-412298828)) : L.Loc(ResourceStrings.DecodeString(-412298818));
				string shadows = GlobalSettings.CurrentUserSettings.ShadowsEnabled ? L.Loc(ResourceStrings.DecodeString(-412298828)) : L.Loc(ResourceStrings.DecodeString(-412298818));
				string quality = L.Loc(ResourceStrings.DecodeString(-412299187)) + smoke + ResourceStrings.DecodeString(-412302014)
					+ L.Loc(ResourceStrings.DecodeString(-412299170)) + shadows;
				// The render mode's enum name is shown with its first character dropped.
				sessionHost.videoForm.Update(progress, renderer.exporter.GetFrameNumber(),
					L.Loc(ResourceStrings.DecodeString(-412299183)) + ResourceStrings.DecodeString(-412301973)
					+ GlobalSettings.CurrentUserSettings.VideoRenderingMode.ToString().Substring(1) + ResourceStrings.DecodeString(-412302014)
					+ quality + ResourceStrings.DecodeString(-412300710) + L.Loc(ResourceStrings.DecodeString(-412299138)) + ResourceStrings.DecodeString(-412303241));
				// Progress past 1.001 means playback ran beyond the show length, so export
				// diagnostics are logged.
				if (progress > 1.001)
				{
					Dialogs.Log.Write(ResourceStrings.DecodeString(-412299263) + renderer.GetExportDiagnostics());
				}
			}
		}
		// The editor, preview and beat editor are updated after the main view has rendered.
		if (editorVisible)
		{
			sessionHost.effectEditor.UpdateFrame();
		}
		if (previewVisible)
		{
			sessionHost.previewForm.UpdateFrame();
		}
		if (beatEditorForm != null)
		{
			beatEditorForm.PumpFrames();
		}
		// Throttles the loop when the app has no active window (30 ms) or when vsync is off and
		// there is nothing to do (5 ms). Exports are never throttled.
		if (!renderer.IsExportingVideo())
		{
			if (Form.ActiveForm == null)
			{
				Thread.Sleep(30);
			}
			else if (!GlobalSettings.CurrentUserSettings.Vsync && renderer.GetPendingFrameCount() == 0 && !renderer.GetRenderer().HasPendingEffects())
			{
				Thread.Sleep(5);
			}
		}
		// When a script host is set, the app closes once its script ends, unless an export is
		// still running.
		if (scriptHost != null && !scriptHost.IsRunning() && !renderer.IsExportingVideo())
		{
			this.Close();
		}
	}

	/// <summary>
	/// Copy does nothing while the flag on PageCaching_Placeholder is set.
	/// </summary>
	private void OnCopyClick(object sender, EventArgs e)
	{
		if (!PageCaching_Placeholder.IsEditingComment)
		{
			sessionHost.session.ShortcutDispatcher.Copy();
		}
	}

	private void OnExitClick(object sender, EventArgs e)
	{
		this.Close();
	}

	private void OnSaveClick(object sender, EventArgs e)
	{
		// The third argument is false here and true for Save As. The installation check runs after
		// every save call.
		sessionHost.session.ShortcutDispatcher.Save(this, EventArgs.Empty, false);
		CheckInstallationAfterSaving();
	}

	private void OnSaveAsClick(object sender, EventArgs e)
	{
		sessionHost.session.ShortcutDispatcher.Save(this, EventArgs.Empty, true);
		CheckInstallationAfterSaving();
	}

	/// <summary>
	/// After more than 5 days from the first-run date, a failed assembly check throws after the
	/// save. With a first-run date of three days ago, nothing happens.
	/// </summary>
	private static void CheckInstallationAfterSaving()
	{
		// Only counts when the first-run date is in the past. Once more than 5 days have passed
		// and the assembly is not verified, every save ends in an exception after the file has
		// been saved.
		if (GlobalSettings.CurrentUserSettings.FirstRunB < DateTime.Now)
		{
			if (DateTime.Now.Subtract(GlobalSettings.CurrentUserSettings.FirstRunB).TotalDays > 5d
				&& !AssemblyVerifier.IsVerified(Assembly.GetExecutingAssembly().Location))
			{
				throw new ExceptionWithUIMessageException(ResourceStrings.DecodeString(-412299224), ResourceStrings.DecodeString(-412299208),
					new InvalidOperationException(ResourceStrings.DecodeString(-412299023)));
			}
		}
	}

	private void OnFormClosing(object sender, FormClosingEventArgs e)
	{
		// Playback is paused before the close is confirmed, and it stays paused if the user
		// cancels.
		if (renderer != null)
		{
			renderer.Pause();
		}
		// The user can still cancel closing through the dispatcher's confirmation.
		if (sessionHost != null && sessionHost.session != null && sessionHost.session.ShortcutDispatcher != null
			&& !sessionHost.session.ShortcutDispatcher.ConfirmClose())
		{
			e.Cancel = true;
		}
		// Stored even when closing is cancelled.
		GlobalSettings.CurrentUserSettings.GeneralUISettings.TableViewShown = TableView.IsShown();
	}

	/// <summary>
	/// Switches to the static camera by running a camera command with FollowCamera off.
	/// </summary>
	protected void ExecuteCameraCommand(object sender, EventArgs e)
	{
		ViewContext.CameraCommand command = new ViewContext.CameraCommand();
		command.FollowCamera = false;
		choreographyHub.viewContext.Execute(command);
	}

	private void OnOpenScreenshotFolderClick(object sender, EventArgs e)
	{
		// The folder is opened only if it exists. Otherwise an info message is shown.
		if (Directory.Exists(globalSettings.ScreenshotPath))
		{
			Process.Start(globalSettings.ScreenshotPath);
			return;
		}
		Dialogs.ShowInfo(ResourceStrings.DecodeString(-412299131));
	}

	public void OpenVideoRenderDialog(VideoExportSettings settings)
	{
		// Playback stops first. The progress form, the static camera and the close handler are set
		// up only if the renderer accepts the export settings.
		sessionHost.session.ShortcutDispatcher.StopPlayback();
		if (renderer.PrepareVideoExport(settings))
		{
			sessionHost.ShowVideoRendering();
			ViewContext.CameraCommand command = new ViewContext.CameraCommand();
			command.FollowCamera = false;
			choreographyHub.viewContext.Execute(command);
			// Closing the progress form stops the export early, without the success handling.
			sessionHost.videoForm.FormClosing += (object sender, FormClosingEventArgs e) =>
			{
				Dialogs.Log.Write(ResourceStrings.DecodeString(-412291948));
				renderer.StopVideoExport(false, sessionHost.videoForm, string.Empty);
			};
		}
	}

	private void OnRenderImagesClick(object sender, EventArgs e)
	{
		// RenderPNGs chooses PNG images over AVI.
		VideoRenderingOutput output = GlobalSettings.CurrentUserSettings.RenderPNGs ? VideoRenderingOutput.PNG : VideoRenderingOutput.AVI;
		VideoExportSettings settings = new VideoExportSettings(false, output, new DefaultSceneState());
		settings.ValidateOutput = true;
		settings.PreviewEnabled = false;
		settings.ShowProgress = true;
		// The temp folder name is the show's file name without folder or extension, for example
		// finale for a show saved as finale.show.
		settings.TempFolder = Path.GetFileNameWithoutExtension(GetChoreography().FileName);
		if (GlobalSettings.CurrentUserSettings.RenderPNGs)
		{
			settings.SetCopyAudioFile(true);
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				// When PNGs are chosen, cancelling the folder dialog exports nothing, and the
				// chosen folder turns off the progress form.
				if (dialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				settings.OutputFolder = dialog.SelectedPath;
				settings.ShowProgress = false;
			}
		}
		OpenVideoRenderDialog(settings);
	}

	private void OnUploadVideoClick(object sender, EventArgs e)
	{
		// Turns on PreviewEnabled, which makes a successful export go to
		// YoutubeUploader.UploadVideo.
		VideoExportSettings settings = new VideoExportSettings(false, VideoRenderingOutput.AVI, new DefaultSceneState());
		settings.ValidateOutput = true;
		settings.PreviewEnabled = true;
		settings.ShowProgress = true;
		OpenVideoRenderDialog(settings);
	}

	private void OnEditBeats(MusicCue cue)
	{
		try
		{
			// beatEditorForm is set while the dialog is open so that Frame pumps its frames. It is
			// cleared afterwards so it is not used once disposed.
			using (beatEditorForm = new BeatEditorForm(renderer, cue))
			{
				try
				{
					// Cleared in finally so a dialog that throws does not leave resize handling
					// stuck on.
					modalDialogOpen = true;
					beatEditorForm.ShowDialog();
				}
				finally
				{
					modalDialogOpen = false;
				}
			}
		}
		catch (BeatConfigException e)
		{
			Dialogs.ShowError(e.Message, null);
		}
		// Cleared after a normal close and after a BeatConfigException alike. Any other exception
		// leaves this method before this line runs.
		beatEditorForm = null;
	}

	public void DeleteViewstateCues()
	{
		// Does nothing when no cue is selected.
		if (GetChoreography().ChViewstate.Selection.Count() > 0)
		{
			sessionHost.session.ShortcutDispatcher.DeleteViewstateCues();
		}
	}

	/// <summary>
	/// Once the form first appears, it takes focus and comes to the front.
	/// </summary>
	private void OnShown(object sender, EventArgs e)
	{
		Focus();
		BringToFront();
	}

	private void OnBenchmarkFinished()
	{
		// Shows the vsync state, the frame count, the standard deviation and maximum of the frame
		// times, and the GPU name.
		if (benchmarkMode)
		{
			List<double> timings = frameTimings;
			double deviation = MyMath.StandardDeviation(timings);
			double max = MyMath.Max(timings);
			string vsync = ResourceStrings.DecodeString(-412299096) + renderer.GetRenderer().VSync;
			Dialogs.ShowText(vsync + Environment.NewLine
				+ ResourceStrings.DecodeString(-412298295) + frameCount + Environment.NewLine
				+ ResourceStrings.DecodeString(-412298261) + deviation + Environment.NewLine
				+ ResourceStrings.DecodeString(-412298364) + max + Environment.NewLine
				+ renderer.GetRenderer().Device.GPUName, ResourceStrings.DecodeString(-412298326));
			// Benchmark runs end the process after the results dialog closes.
			Application.Exit();
		}
	}

	private void OnSceneryEditorClick(object sender, EventArgs e)
	{
		// The environment is copied back from the editor however the dialog was closed.
		using (SceneryEditor editor = new SceneryEditor(GetChoreography().Environment))
		{
			editor.UserRequestOpenWorldEditor = (FWWorld world) => sessionHost.ShowPreviewForm(renderer, world);
			editor.ShowDialog();
			GetChoreography().Environment = editor.Environment;
			renderer.SetEnvironment(editor.Environment);
		}
	}

	public static void ShowLicenseDialog()
	{
		using (ActivationForm form = new ActivationForm())
		{
			form.ShowDialog();
			// The key file is read again after the license dialog, so a new key counts at once.
			errorLogText = PyroSoundEngine.read(GlobalSettings.GetInstance().ErrorFile);
		}
	}

	public Control GetRenderControl()
	{
		return sessionHost.session.Renderer.RenderControl;
	}

	public Form GetForm()
	{
		return this;
	}

	/// <summary>
	/// GetRenderer and GetShow both return the same renderer field.
	/// </summary>
	public FireworkShow GetRenderer()
	{
		return renderer;
	}

	public FireworkShow GetShow()
	{
		return renderer;
	}

	private void OnReloadShadersClick(object sender, EventArgs e)
	{
		renderer.GetRenderer().ReloadShaders();
	}

	private void OnRecoverTimerTick(object sender, EventArgs e)
	{
		if (sessionHost == null || sessionHost.session == null || sessionHost.session.ShortcutDispatcher == null)
		{
			return;
		}
		// The show is fetched from the dispatcher on every tick, so the current show is the one
		// saved.
		Choreography choreography = sessionHost.session.ShortcutDispatcher.GetChoreography();
		// Autosaves only while this window has focus and nothing is playing.
		if (ContainsFocus && choreography != null && !choreography.IsPlaying)
		{
			string fileName = choreography.FileName;
			// The show is written to the recovery path under a borrowed file name, then the user's
			// name is put back. An IOException is ignored so a failed autosave does not interrupt
			// editing.
			choreography.FileName = GlobalSettings.GetInstance().RecoverFilename;
			try
			{
				choreography.SaveToFile();
			}
			catch (IOException)
			{
			}
			choreography.FileName = fileName;
		}
	}

	private void OnCheckUpdatesClick(object sender, EventArgs e)
	{
		// User settings are saved after a manual check.
		GetUpdateChecker().CheckForUpdatesManually();
		UserSettings.Save();
	}

	public void LoadShowFile(string path)
	{
		// The same call Init uses for the startup show, so the show-loaded handler rehooks events
		// in the same way.
		sessionHost.session.ShortcutDispatcher.LoadFromFile(effectLibrary, path, false);
	}

	/// <summary>
	/// The outer container is the one whose top panel holds topMenuStrip.
	/// </summary>
	protected override ToolStripContainer TSC
	{
		get { return outerContainer; }
	}

	private void OnCollectGarbageClick(object sender, EventArgs e)
	{
		GC.Collect();
	}

	private void OnUploadFileClick(object sender, EventArgs e)
	{
		using (OpenFileDialog dialog = new OpenFileDialog())
		{
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				YoutubeUploader.UploadVideo(dialog.FileName);
			}
		}
	}

	private void OnResetBackgroundSizeClick(object sender, EventArgs e)
	{
		// Resets the background image size to SizeF.Empty. The restore item in the debug menu
		// copies back the last used size instead.
		GetChoreography().Environment.BackgroundImgScreenquadSize = SizeF.Empty;
	}

	private void OnInsertTimeClick(object sender, EventArgs e)
	{
		ShiftCuesAfterPlayhead(1);
	}

	private void OnRemoveTimeClick(object sender, EventArgs e)
	{
		ShiftCuesAfterPlayhead(-1);
	}

	/// <summary>
	/// direction is +1 to insert time or -1 to remove it. Only cues starting at or after the
	/// playhead move, by the amount picked in the popup (0 to 120).
	/// </summary>
	private void ShiftCuesAfterPlayhead(int direction)
	{
		InsertTimeModel model = new InsertTimeModel();
		using (TrackbarRequestPopup popup = new TrackbarRequestPopup(L.Loc(ResourceStrings.DecodeString(-412298693)), model,
			ResourceStrings.DecodeString(-412298551), 0, 120, 2, ResourceStrings.DecodeString(-412298539)))
		{
			// Cancelling, or a negative time, changes nothing.
			if (popup.ShowDialog() != DialogResult.OK || model.TimeInSeconds < 0f)
			{
				return;
			}
			float startPosition = GetChoreography().PlaybackPosition;
			// Uses greater-or-equal, so a cue exactly at the playhead also moves. With the
			// playhead at 10 s and 5 s to insert, a cue at 12 s goes to 17 s and a cue at 8 s
			// stays.
			List<Cue> cues = GetChoreography().Items.Where(cue => cue.StartTime >= startPosition).ToList();
			// Removal is refused as a whole if any cue would land before the playhead. With the
			// playhead at 10 s, a cue at 12 s and 3 s to remove, 12 - 3 = 9 < 10, so nothing
			// moves.
			if (direction == -1 && cues.Any(cue => cue.StartTime - model.TimeInSeconds < startPosition))
			{
				Dialogs.ShowError(L.Loc(ResourceStrings.DecodeString(-412298517)), null);
				return;
			}
			foreach (Cue cue in cues)
			{
				// direction sets the sign: +1 adds the chosen seconds and -1 subtracts them.
				cue.StartTime += model.TimeInSeconds * direction;
			}
		}
	}

	private void OnTestFormClick(object sender, EventArgs e)
	{
		using (testform form = new testform())
		{
			form.ShowDialog();
		}
	}

	private void OnLocalizationTestClick(object sender, EventArgs e)
	{
		// The result of the lookup is not used.
		L.Loc(ResourceStrings.DecodeString(-412298614));
	}

	[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "deManager")]
	protected override void Dispose(bool disposing)
	{
		// components holds recoverTimer, so disposing it stops autosaving.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates every menu and container, applies resources keyed by decoded names, and attaches
	/// click handlers. Layout is suspended during this and resumed at the end. Many handlers call
	/// sessionHost, renderer or choreographyHub, which only Init creates. It also sets KeyPreview
	/// and a maximized window state, and the preferences handler rebuilds the renderer when
	/// graphics settings change.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new Container();
		ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
		this.outerContainer = new ToolStripContainer();
		this.innerContainer = new ToolStripContainer();
		this.mainMenu = new MenuStrip();
		this.fileMenu = new ToolStripMenuItem();
		this.newItem = new ToolStripMenuItem();
		this.openItem = new ToolStripMenuItem();
		this.demoShowsMenu = new ToolStripMenuItem();
		this.demoShow1Item = new ToolStripMenuItem();
		this.demoShow2Item = new ToolStripMenuItem();
		this.demoShow3Item = new ToolStripMenuItem();
		this.demoShowsSeparator = new ToolStripSeparator();
		this.specialShowItem = new ToolStripMenuItem();
		this.fileSeparator1 = new ToolStripSeparator();
		this.saveItem = new ToolStripMenuItem();
		this.saveAsItem = new ToolStripMenuItem();
		this.fileSeparator2 = new ToolStripSeparator();
		this.renderImagesItem = new ToolStripMenuItem();
		this.uploadVideoItem = new ToolStripMenuItem();
		this.shareVideoItem = new ToolStripMenuItem();
		this.fileSeparator3 = new ToolStripSeparator();
		this.exitItem = new ToolStripMenuItem();
		this.editMenu = new ToolStripMenuItem();
		this.copyItem = new ToolStripMenuItem();
		this.pasteItem = new ToolStripMenuItem();
		this.editSeparator1 = new ToolStripSeparator();
		this.reverseSequenceItem = new ToolStripMenuItem();
		this.selectAllItem = new ToolStripMenuItem();
		this.resetMortarRotationItem = new ToolStripMenuItem();
		this.snapStepperToMusicItem = new ToolStripMenuItem();
		this.editSeparator2 = new ToolStripSeparator();
		this.changeEffectItem = new ToolStripMenuItem();
		this.deleteCuesItem = new ToolStripMenuItem();
		this.editFireworkItem = new ToolStripMenuItem();
		this.viewMenu = new ToolStripMenuItem();
		this.staticCameraItem = new ToolStripMenuItem();
		this.followCameraItem = new ToolStripMenuItem();
		this.viewSeparator1 = new ToolStripSeparator();
		this.insertTimeItem = new ToolStripMenuItem();
		this.removeTimeItem = new ToolStripMenuItem();
		this.viewSeparator2 = new ToolStripSeparator();
		this.sceneryEditorItem = new ToolStripMenuItem();
		this.importCameraMoveItem = new ToolStripMenuItem();
		this.toolsMenu = new ToolStripMenuItem();
		this.hiddenToolsItem = new ToolStripMenuItem();
		this.toolsSeparator0 = new ToolStripSeparator();
		this.effectEditorItem = new ToolStripMenuItem();
		this.onlineEffectsItem = new ToolStripMenuItem();
		this.hiddenOnlineItem = new ToolStripMenuItem();
		this.previewWindowItem = new ToolStripMenuItem();
		this.toolsSeparator1 = new ToolStripSeparator();
		this.screenshotItem = new ToolStripMenuItem();
		this.screenshotFolderItem = new ToolStripMenuItem();
		this.toolsSeparator2 = new ToolStripSeparator();
		this.preferencesItem = new ToolStripMenuItem();
		this.exportMenu = new ToolStripMenuItem();
		this.dataExportItem = new ToolStripMenuItem();
		this.messagesItem = new ToolStripMenuItem();
		this.exportSeparator = new ToolStripSeparator();
		this.layoutMenu = new ToolStripMenuItem();
		this.helpMenu = new ToolStripMenuItem();
		this.aboutItem = new ToolStripMenuItem();
		this.helpSeparator1 = new ToolStripSeparator();
		this.configFolderItem = new ToolStripMenuItem();
		this.homePageItem = new ToolStripMenuItem();
		this.forumItem = new ToolStripMenuItem();
		this.helpSeparator2 = new ToolStripSeparator();
		this.checkUpdatesItem = new ToolStripMenuItem();
		this.creditsItem = new ToolStripMenuItem();
		this.licenseItem = new ToolStripMenuItem();
		this.debugMenu = new ToolStripMenuItem();
		this.reloadShadersItem = new ToolStripMenuItem();
		this.debugItem1 = new ToolStripMenuItem();
		this.debugItem2 = new ToolStripMenuItem();
		this.clearThumbnailsItem = new ToolStripMenuItem();
		this.debugItem3 = new ToolStripMenuItem();
		this.debugItem4 = new ToolStripMenuItem();
		this.debugItem5 = new ToolStripMenuItem();
		this.testErrorReportItem = new ToolStripMenuItem();
		this.debugItem6 = new ToolStripMenuItem();
		this.debugItem7 = new ToolStripMenuItem();
		this.toggleStatisticsItem = new ToolStripMenuItem();
		this.debugItem8 = new ToolStripMenuItem();
		this.debugItem9 = new ToolStripMenuItem();
		this.debugItem10 = new ToolStripMenuItem();
		this.debugItem11 = new ToolStripMenuItem();
		this.debugItem12 = new ToolStripMenuItem();
		this.testFormItem = new ToolStripMenuItem();
		this.debugItem13 = new ToolStripMenuItem();
		this.debugSeparator1 = new ToolStripSeparator();
		this.debugItem14 = new ToolStripMenuItem();
		this.debugSeparator2 = new ToolStripSeparator();
		this.debugItem15 = new ToolStripMenuItem();
		this.debugItem16 = new ToolStripMenuItem();
		this.debugItem17 = new ToolStripMenuItem();
		this.debugSeparator3 = new ToolStripSeparator();
		this.randomEffectsItem = new ToolStripMenuItem();
		this.collectGarbageItem = new ToolStripMenuItem();
		this.isolatedStorageItem = new ToolStripMenuItem();
		this.uploadFileItem = new ToolStripMenuItem();
		this.debugItem18 = new ToolStripMenuItem();
		this.restoreBackgroundSizeItem = new ToolStripMenuItem();
		this.resetBackgroundSizeItem = new ToolStripMenuItem();
		this.localizationTestItem = new ToolStripMenuItem();
		this.helpButton = new ToolStripMenuItem();
		this.rightMenuItem = new ToolStripMenuItem();
		this.topMenuStrip = new MenuStrip();
		this.topMenuItem = new ToolStripMenuItem();
		this.unusedItem1 = new ToolStripMenuItem();
		this.unusedItem2 = new ToolStripMenuItem();
		this.voltageGraphItem = new ToolStripMenuItem();
		this.bottomMenuStrip = new MenuStrip();
		this.recoverTimer = new System.Windows.Forms.Timer(this.components);
		this.outerContainer.ContentPanel.SuspendLayout();
		this.outerContainer.TopToolStripPanel.SuspendLayout();
		this.outerContainer.SuspendLayout();
		this.innerContainer.ContentPanel.SuspendLayout();
		this.innerContainer.SuspendLayout();
		this.mainMenu.SuspendLayout();
		this.topMenuStrip.SuspendLayout();
		this.SuspendLayout();
		// 
		// outerContainer
		// 
		resources.ApplyResources(this.outerContainer, ResourceStrings.DecodeString(-412295854));
		resources.ApplyResources(this.outerContainer.BottomToolStripPanel, ResourceStrings.DecodeString(-412295816));
		resources.ApplyResources(this.outerContainer.ContentPanel, ResourceStrings.DecodeString(-412295893));
		this.outerContainer.ContentPanel.Controls.Add(this.innerContainer);
		resources.ApplyResources(this.outerContainer.LeftToolStripPanel, ResourceStrings.DecodeString(-412295742));
		this.outerContainer.Name = ResourceStrings.DecodeString(-412295854);
		resources.ApplyResources(this.outerContainer.RightToolStripPanel, ResourceStrings.DecodeString(-412295689));
		resources.ApplyResources(this.outerContainer.TopToolStripPanel, ResourceStrings.DecodeString(-412295767));
		this.outerContainer.TopToolStripPanel.Controls.Add(this.topMenuStrip);
		// 
		// innerContainer
		// 
		resources.ApplyResources(this.innerContainer, ResourceStrings.DecodeString(-412296099));
		resources.ApplyResources(this.innerContainer.BottomToolStripPanel, ResourceStrings.DecodeString(-412296180));
		resources.ApplyResources(this.innerContainer.ContentPanel, ResourceStrings.DecodeString(-412295992));
		this.innerContainer.ContentPanel.Controls.Add(this.mainMenu);
		resources.ApplyResources(this.innerContainer.LeftToolStripPanel, ResourceStrings.DecodeString(-412296052));
		this.innerContainer.Name = ResourceStrings.DecodeString(-412296099);
		resources.ApplyResources(this.innerContainer.RightToolStripPanel, ResourceStrings.DecodeString(-412295350));
		resources.ApplyResources(this.innerContainer.TopToolStripPanel, ResourceStrings.DecodeString(-412295415));
		// 
		// mainMenu
		// 
		resources.ApplyResources(this.mainMenu, ResourceStrings.DecodeString(-412295226));
		this.mainMenu.Items.AddRange(new ToolStripItem[] {
			this.fileMenu,
			this.editMenu,
			this.viewMenu,
			this.toolsMenu,
			this.exportMenu,
			this.layoutMenu,
			this.helpMenu,
			this.debugMenu,
			this.helpButton,
			this.rightMenuItem});
		this.mainMenu.Name = ResourceStrings.DecodeString(-412295226);
		// 
		// fileMenu
		// 
		resources.ApplyResources(this.fileMenu, ResourceStrings.DecodeString(-412295214));
		this.fileMenu.DropDownItems.AddRange(new ToolStripItem[] {
			this.newItem,
			this.openItem,
			this.demoShowsMenu,
			this.fileSeparator1,
			this.saveItem,
			this.saveAsItem,
			this.fileSeparator2,
			this.renderImagesItem,
			this.uploadVideoItem,
			this.shareVideoItem,
			this.fileSeparator3,
			this.exitItem});
		this.fileMenu.Name = ResourceStrings.DecodeString(-412295214);
		// 
		// newItem
		// 
		resources.ApplyResources(this.newItem, ResourceStrings.DecodeString(-412295177));
		this.newItem.Name = ResourceStrings.DecodeString(-412295177);
		this.newItem.Click += (object sender, EventArgs e) => sessionHost.session.ShortcutDispatcher.NewShow(this, EventArgs.Empty);
		// 
		// openItem
		// 
		resources.ApplyResources(this.openItem, ResourceStrings.DecodeString(-412295270));
		this.openItem.Name = ResourceStrings.DecodeString(-412295270);
		this.openItem.Click += (object sender, EventArgs e) => sessionHost.session.ShortcutDispatcher.OpenShow(effectLibrary);
		// 
		// demoShowsMenu
		// 
		resources.ApplyResources(this.demoShowsMenu, ResourceStrings.DecodeString(-412295233));
		this.demoShowsMenu.DropDownItems.AddRange(new ToolStripItem[] {
			this.demoShow1Item,
			this.demoShow2Item,
			this.demoShow3Item,
			this.demoShowsSeparator,
			this.specialShowItem});
		this.demoShowsMenu.Name = ResourceStrings.DecodeString(-412295233);
		// 
		// demoShow1Item
		// 
		resources.ApplyResources(this.demoShow1Item, ResourceStrings.DecodeString(-412295589));
		this.demoShow1Item.Name = ResourceStrings.DecodeString(-412295589);
		this.demoShow1Item.Click += (object sender, EventArgs e) => sessionHost.session.ShortcutDispatcher.OpenDemoShow(effectLibrary, GlobalSettings.GetInstance().DemoShow1, true);
		// 
		// demoShow2Item
		// 
		resources.ApplyResources(this.demoShow2Item, ResourceStrings.DecodeString(-412295556));
		this.demoShow2Item.Name = ResourceStrings.DecodeString(-412295556);
		this.demoShow2Item.Click += (object sender, EventArgs e) => sessionHost.session.ShortcutDispatcher.OpenDemoShow(effectLibrary, GlobalSettings.GetInstance().DemoShow2, true);
		// 
		// demoShow3Item
		// 
		resources.ApplyResources(this.demoShow3Item, ResourceStrings.DecodeString(-412295679));
		this.demoShow3Item.Name = ResourceStrings.DecodeString(-412295679);
		this.demoShow3Item.Click += (object sender, EventArgs e) => sessionHost.session.ShortcutDispatcher.OpenDemoShow(effectLibrary, GlobalSettings.GetInstance().DemoShow3, true);
		// 
		// demoShowsSeparator
		// 
		resources.ApplyResources(this.demoShowsSeparator, ResourceStrings.DecodeString(-412295645));
		this.demoShowsSeparator.Name = ResourceStrings.DecodeString(-412295645);
		// 
		// specialShowItem
		// 
		resources.ApplyResources(this.specialShowItem, ResourceStrings.DecodeString(-412295482));
		this.specialShowItem.Name = ResourceStrings.DecodeString(-412295482);
		this.specialShowItem.Click += (object sender, EventArgs e) => sessionHost.session.ShortcutDispatcher.OpenDemoShow(effectLibrary, GlobalSettings.GetInstance().BostonHatchShow, true);
		// 
		// fileSeparator1
		// 
		resources.ApplyResources(this.fileSeparator1, ResourceStrings.DecodeString(-412295434));
		this.fileSeparator1.Name = ResourceStrings.DecodeString(-412295434);
		// 
		// saveItem
		// 
		resources.ApplyResources(this.saveItem, ResourceStrings.DecodeString(-412295521));
		this.saveItem.Name = ResourceStrings.DecodeString(-412295521);
		this.saveItem.Click += new EventHandler(this.OnSaveClick);
		// 
		// saveAsItem
		// 
		resources.ApplyResources(this.saveAsItem, ResourceStrings.DecodeString(-412295520));
		this.saveAsItem.Name = ResourceStrings.DecodeString(-412295520);
		this.saveAsItem.Click += new EventHandler(this.OnSaveAsClick);
		// 
		// fileSeparator2
		// 
		resources.ApplyResources(this.fileSeparator2, ResourceStrings.DecodeString(-412296894));
		this.fileSeparator2.Name = ResourceStrings.DecodeString(-412296894);
		// 
		// renderImagesItem
		// 
		resources.ApplyResources(this.renderImagesItem, ResourceStrings.DecodeString(-412296856));
		this.renderImagesItem.Name = ResourceStrings.DecodeString(-412296856);
		this.renderImagesItem.Click += new EventHandler(this.OnRenderImagesClick);
		// 
		// uploadVideoItem
		// 
		resources.ApplyResources(this.uploadVideoItem, ResourceStrings.DecodeString(-412296955));
		this.uploadVideoItem.Name = ResourceStrings.DecodeString(-412296955);
		this.uploadVideoItem.Click += new EventHandler(this.OnUploadVideoClick);
		// 
		// shareVideoItem
		// 
		resources.ApplyResources(this.shareVideoItem, ResourceStrings.DecodeString(-412296754));
		this.shareVideoItem.Image = ImageResources.ImageResource16();
		this.shareVideoItem.Name = ResourceStrings.DecodeString(-412296754);
		this.shareVideoItem.Click += (object sender, EventArgs e) =>
		{
			VideoExportSettings settings = new VideoExportSettings(false, VideoRenderingOutput.AVI, new DefaultSceneState());
			settings.ValidateOutput = true;
			settings.ExportAudio = true;
			settings.ShowProgress = true;
			OpenVideoRenderDialog(settings);
		};
		// 
		// fileSeparator3
		// 
		resources.ApplyResources(this.fileSeparator3, ResourceStrings.DecodeString(-412296730));
		this.fileSeparator3.Name = ResourceStrings.DecodeString(-412296730);
		// 
		// exitItem
		// 
		resources.ApplyResources(this.exitItem, ResourceStrings.DecodeString(-412296820));
		this.exitItem.Name = ResourceStrings.DecodeString(-412296820);
		this.exitItem.Click += new EventHandler(this.OnExitClick);
		// 
		// editMenu
		// 
		resources.ApplyResources(this.editMenu, ResourceStrings.DecodeString(-412296815));
		this.editMenu.DropDownItems.AddRange(new ToolStripItem[] {
			this.copyItem,
			this.pasteItem,
			this.editSeparator1,
			this.reverseSequenceItem,
			this.selectAllItem,
			this.resetMortarRotationItem,
			this.snapStepperToMusicItem,
			this.editSeparator2,
			this.changeEffectItem,
			this.deleteCuesItem,
			this.editFireworkItem});
		this.editMenu.Name = ResourceStrings.DecodeString(-412296815);
		// 
		// copyItem
		// 
		resources.ApplyResources(this.copyItem, ResourceStrings.DecodeString(-412296779));
		this.copyItem.Name = ResourceStrings.DecodeString(-412296779);
		this.copyItem.Click += new EventHandler(this.OnCopyClick);
		// 
		// pasteItem
		// 
		resources.ApplyResources(this.pasteItem, ResourceStrings.DecodeString(-412297127));
		this.pasteItem.Name = ResourceStrings.DecodeString(-412297127);
		// 
		// editSeparator1
		// 
		resources.ApplyResources(this.editSeparator1, ResourceStrings.DecodeString(-412297094));
		this.editSeparator1.Name = ResourceStrings.DecodeString(-412297094);
		// 
		// reverseSequenceItem
		// 
		resources.ApplyResources(this.reverseSequenceItem, ResourceStrings.DecodeString(-412297216));
		this.reverseSequenceItem.Name = ResourceStrings.DecodeString(-412297216);
		// 
		// selectAllItem
		// 
		resources.ApplyResources(this.selectAllItem, ResourceStrings.DecodeString(-412297157));
		this.selectAllItem.Name = ResourceStrings.DecodeString(-412297157);
		// 
		// resetMortarRotationItem
		// 
		resources.ApplyResources(this.resetMortarRotationItem, ResourceStrings.DecodeString(-412297004));
		this.resetMortarRotationItem.Name = ResourceStrings.DecodeString(-412297004);
		// 
		// snapStepperToMusicItem
		// 
		resources.ApplyResources(this.snapStepperToMusicItem, ResourceStrings.DecodeString(-412297074));
		this.snapStepperToMusicItem.Name = ResourceStrings.DecodeString(-412297074);
		// 
		// editSeparator2
		// 
		resources.ApplyResources(this.editSeparator2, ResourceStrings.DecodeString(-412297051));
		this.editSeparator2.Name = ResourceStrings.DecodeString(-412297051);
		// 
		// changeEffectItem
		// 
		resources.ApplyResources(this.changeEffectItem, ResourceStrings.DecodeString(-412296373));
		this.changeEffectItem.Name = ResourceStrings.DecodeString(-412296373);
		// 
		// deleteCuesItem
		// 
		resources.ApplyResources(this.deleteCuesItem, ResourceStrings.DecodeString(-412296347));
		this.deleteCuesItem.Name = ResourceStrings.DecodeString(-412296347);
		// 
		// editFireworkItem
		// 
		resources.ApplyResources(this.editFireworkItem, ResourceStrings.DecodeString(-412296419));
		this.editFireworkItem.Name = ResourceStrings.DecodeString(-412296419);
		// 
		// viewMenu
		// 
		resources.ApplyResources(this.viewMenu, ResourceStrings.DecodeString(-412296245));
		this.viewMenu.Checked = true;
		this.viewMenu.CheckOnClick = true;
		this.viewMenu.CheckState = CheckState.Checked;
		this.viewMenu.DropDownItems.AddRange(new ToolStripItem[] {
			this.staticCameraItem,
			this.followCameraItem,
			this.viewSeparator1,
			this.insertTimeItem,
			this.removeTimeItem,
			this.viewSeparator2,
			this.sceneryEditorItem,
			this.importCameraMoveItem});
		this.viewMenu.Name = ResourceStrings.DecodeString(-412296245);
		// 
		// staticCameraItem
		// 
		resources.ApplyResources(this.staticCameraItem, ResourceStrings.DecodeString(-412296211));
		this.staticCameraItem.Name = ResourceStrings.DecodeString(-412296211);
		this.staticCameraItem.Click += new EventHandler(this.ExecuteCameraCommand);
		// 
		// followCameraItem
		// 
		resources.ApplyResources(this.followCameraItem, ResourceStrings.DecodeString(-412296207));
		this.followCameraItem.Name = ResourceStrings.DecodeString(-412296207);
		this.followCameraItem.Click += (object sender, EventArgs e) =>
		{
			ViewContext.CameraCommand command = new ViewContext.CameraCommand();
			command.FollowCamera = true;
			choreographyHub.viewContext.Execute(command);
		};
		// 
		// viewSeparator1
		// 
		resources.ApplyResources(this.viewSeparator1, ResourceStrings.DecodeString(-412296299));
		this.viewSeparator1.Name = ResourceStrings.DecodeString(-412296299);
		// 
		// insertTimeItem
		// 
		resources.ApplyResources(this.insertTimeItem, ResourceStrings.DecodeString(-412296261));
		this.insertTimeItem.Name = ResourceStrings.DecodeString(-412296261);
		this.insertTimeItem.Click += new EventHandler(this.OnInsertTimeClick);
		// 
		// removeTimeItem
		// 
		resources.ApplyResources(this.removeTimeItem, ResourceStrings.DecodeString(-412296615));
		this.removeTimeItem.Name = ResourceStrings.DecodeString(-412296615);
		this.removeTimeItem.Click += new EventHandler(this.OnRemoveTimeClick);
		// 
		// viewSeparator2
		// 
		resources.ApplyResources(this.viewSeparator2, ResourceStrings.DecodeString(-412296585));
		this.viewSeparator2.Name = ResourceStrings.DecodeString(-412296585);
		// 
		// sceneryEditorItem
		// 
		resources.ApplyResources(this.sceneryEditorItem, ResourceStrings.DecodeString(-412296675));
		this.sceneryEditorItem.Image = ImageResources.ImageResource21();
		this.sceneryEditorItem.Name = ResourceStrings.DecodeString(-412296675);
		this.sceneryEditorItem.Click += new EventHandler(this.OnSceneryEditorClick);
		// 
		// importCameraMoveItem
		// 
		resources.ApplyResources(this.importCameraMoveItem, ResourceStrings.DecodeString(-412296644));
		this.importCameraMoveItem.Name = ResourceStrings.DecodeString(-412296644);
		this.importCameraMoveItem.Click += (object sender, EventArgs e) =>
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = ResourceStrings.DecodeString(-412298599);
				dialog.CheckFileExists = true;
				dialog.CheckPathExists = true;
				if (dialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				BakedCameraMove cameraMove = BakedCameraMove.ImportFromFile(dialog.FileName);
				int trackNr = GetChoreography().FindFreeTrackNr();
				Contract.Assert(trackNr >= 0);
				CueViewstate viewState = cameraMove.ViewState;
				viewState.TrackNr = trackNr;
				cameraMove.ViewState = viewState;
				cameraMove.StartTime = 0f;
				GetChoreography().Add(cameraMove);
			}
		};
		// 
		// toolsMenu
		// 
		resources.ApplyResources(this.toolsMenu, ResourceStrings.DecodeString(-412296477));
		this.toolsMenu.DropDownItems.AddRange(new ToolStripItem[] {
			this.hiddenToolsItem,
			this.toolsSeparator0,
			this.effectEditorItem,
			this.onlineEffectsItem,
			this.hiddenOnlineItem,
			this.previewWindowItem,
			this.toolsSeparator1,
			this.screenshotItem,
			this.screenshotFolderItem,
			this.toolsSeparator2,
			this.preferencesItem});
		this.toolsMenu.Name = ResourceStrings.DecodeString(-412296477);
		// 
		// hiddenToolsItem
		// 
		resources.ApplyResources(this.hiddenToolsItem, ResourceStrings.DecodeString(-412296572));
		this.hiddenToolsItem.Name = ResourceStrings.DecodeString(-412296572);
		// 
		// toolsSeparator0
		// 
		resources.ApplyResources(this.toolsSeparator0, ResourceStrings.DecodeString(-412296532));
		this.toolsSeparator0.Name = ResourceStrings.DecodeString(-412296532);
		// 
		// effectEditorItem
		// 
		resources.ApplyResources(this.effectEditorItem, ResourceStrings.DecodeString(-412296523));
		this.effectEditorItem.Name = ResourceStrings.DecodeString(-412296523);
		this.effectEditorItem.Click += (object sender, EventArgs e) => sessionHost.OpenEffectEditor(renderer, null, IsStartMaximized(), GetSavedSize());
		// 
		// onlineEffectsItem
		// 
		resources.ApplyResources(this.onlineEffectsItem, ResourceStrings.DecodeString(-412293807));
		this.onlineEffectsItem.Image = ImageResources.ImageResource20();
		this.onlineEffectsItem.Name = ResourceStrings.DecodeString(-412293807);
		this.onlineEffectsItem.Click += (object sender, EventArgs e) =>
		{
			OnlineSystem onlineSystem = new OnlineSystem(sessionHost.effectSource, effectLibrary, renderer.thumbnailCache, false);
			onlineSystem.Show();
		};
		// 
		// hiddenOnlineItem
		// 
		resources.ApplyResources(this.hiddenOnlineItem, ResourceStrings.DecodeString(-412293880));
		this.hiddenOnlineItem.Name = ResourceStrings.DecodeString(-412293880);
		// 
		// previewWindowItem
		// 
		resources.ApplyResources(this.previewWindowItem, ResourceStrings.DecodeString(-412293856));
		this.previewWindowItem.Name = ResourceStrings.DecodeString(-412293856);
		this.previewWindowItem.Click += (object sender, EventArgs e) => sessionHost.ShowPreview();
		// 
		// toolsSeparator1
		// 
		resources.ApplyResources(this.toolsSeparator1, ResourceStrings.DecodeString(-412293665));
		this.toolsSeparator1.Name = ResourceStrings.DecodeString(-412293665);
		// 
		// screenshotItem
		// 
		resources.ApplyResources(this.screenshotItem, ResourceStrings.DecodeString(-412293659));
		this.screenshotItem.Image = ImageResources.ImageResource06();
		this.screenshotItem.Name = ResourceStrings.DecodeString(-412293659);
		this.screenshotItem.Click += (object sender, EventArgs e) => renderer.GetRenderer().AddPostRenderAction(new Action(renderer.SaveScreenshot));
		// 
		// screenshotFolderItem
		// 
		resources.ApplyResources(this.screenshotFolderItem, ResourceStrings.DecodeString(-412293757));
		this.screenshotFolderItem.Name = ResourceStrings.DecodeString(-412293757);
		this.screenshotFolderItem.Click += new EventHandler(this.OnOpenScreenshotFolderClick);
		// 
		// toolsSeparator2
		// 
		resources.ApplyResources(this.toolsSeparator2, ResourceStrings.DecodeString(-412293710));
		this.toolsSeparator2.Name = ResourceStrings.DecodeString(-412293710);
		// 
		// preferencesItem
		// 
		resources.ApplyResources(this.preferencesItem, ResourceStrings.DecodeString(-412294056));
		this.preferencesItem.Image = ImageResources.ImageResource07();
		this.preferencesItem.Name = ResourceStrings.DecodeString(-412294056);
		this.preferencesItem.Click += (object sender, EventArgs e) =>
		{
			using (PreferencesForm preferences = new PreferencesForm(GlobalSettings.CurrentUserSettings))
			{
				preferences.ShowDialog();
				if (preferences.GraphicsPreferencesChanged)
				{
					renderer.Pause();
					renderer.Reinitialize(true, ViewSettings.Empty, GetChoreography(), false, true);
					renderer.Resume();
				}
				if (preferences.TimelinePreferencesChanged)
				{
					sessionHost.session.ShortcutDispatcher.RefreshTimeline();
				}
			}
		};
		// 
		// exportMenu
		// 
		resources.ApplyResources(this.exportMenu, ResourceStrings.DecodeString(-412294025));
		this.exportMenu.DropDownItems.AddRange(new ToolStripItem[] {
			this.dataExportItem,
			this.messagesItem,
			this.exportSeparator});
		this.exportMenu.Name = ResourceStrings.DecodeString(-412294025);
		this.exportMenu.Click += (object sender, EventArgs e) =>
		{
			if (ExtensionMethodsShared.Has<Keys>(Control.ModifierKeys, Keys.Control))
			{
				for (int i = 0; i < exportMenu.DropDownItems.Count; i++)
				{
					if (exportMenu.DropDownItems[i].Tag is DataExportPlugin)
					{
						exportMenu.DropDownItems[i].Visible = true;
					}
				}
			}
		};
		// 
		// dataExportItem
		// 
		resources.ApplyResources(this.dataExportItem, ResourceStrings.DecodeString(-412294119));
		this.dataExportItem.Name = ResourceStrings.DecodeString(-412294119);
		// 
		// messagesItem
		// 
		resources.ApplyResources(this.messagesItem, ResourceStrings.DecodeString(-412293937));
		this.messagesItem.Name = ResourceStrings.DecodeString(-412293937);
		this.messagesItem.Click += new EventHandler(this.OnShowMessagesClick);
		// 
		// exportSeparator
		// 
		resources.ApplyResources(this.exportSeparator, ResourceStrings.DecodeString(-412293915));
		this.exportSeparator.Name = ResourceStrings.DecodeString(-412293915);
		// 
		// layoutMenu
		// 
		resources.ApplyResources(this.layoutMenu, ResourceStrings.DecodeString(-412294008));
		this.layoutMenu.Name = ResourceStrings.DecodeString(-412294008);
		// 
		// helpMenu
		// 
		resources.ApplyResources(this.helpMenu, ResourceStrings.DecodeString(-412293972));
		this.helpMenu.DropDownItems.AddRange(new ToolStripItem[] {
			this.aboutItem,
			this.helpSeparator1,
			this.configFolderItem,
			this.homePageItem,
			this.forumItem,
			this.helpSeparator2,
			this.checkUpdatesItem,
			this.creditsItem,
			this.licenseItem});
		this.helpMenu.Name = ResourceStrings.DecodeString(-412293972);
		// 
		// aboutItem
		// 
		resources.ApplyResources(this.aboutItem, ResourceStrings.DecodeString(-412293968));
		this.aboutItem.Name = ResourceStrings.DecodeString(-412293968);
		this.aboutItem.Click += (object sender, EventArgs e) => SystemActions.OpenAboutPage();
		// 
		// helpSeparator1
		// 
		resources.ApplyResources(this.helpSeparator1, ResourceStrings.DecodeString(-412293271));
		this.helpSeparator1.Name = ResourceStrings.DecodeString(-412293271);
		// 
		// configFolderItem
		// 
		resources.ApplyResources(this.configFolderItem, ResourceStrings.DecodeString(-412293368));
		this.configFolderItem.Name = ResourceStrings.DecodeString(-412293368);
		this.configFolderItem.Click += (object sender, EventArgs e) => SystemActions.OpenPath(GlobalSettings.ConfigFolderName, true);
		// 
		// homePageItem
		// 
		resources.ApplyResources(this.homePageItem, ResourceStrings.DecodeString(-412293333));
		this.homePageItem.Name = ResourceStrings.DecodeString(-412293333);
		this.homePageItem.Click += (object sender, EventArgs e) => SystemActions.OpenHomePage();
		// 
		// forumItem
		// 
		resources.ApplyResources(this.forumItem, ResourceStrings.DecodeString(-412293164));
		this.forumItem.Name = ResourceStrings.DecodeString(-412293164);
		this.forumItem.Click += (object sender, EventArgs e) => SystemActions.OpenForum();
		// 
		// helpSeparator2
		// 
		resources.ApplyResources(this.helpSeparator2, ResourceStrings.DecodeString(-412293236));
		this.helpSeparator2.Name = ResourceStrings.DecodeString(-412293236);
		// 
		// checkUpdatesItem
		// 
		resources.ApplyResources(this.checkUpdatesItem, ResourceStrings.DecodeString(-412293229));
		this.checkUpdatesItem.Name = ResourceStrings.DecodeString(-412293229);
		this.checkUpdatesItem.Click += new EventHandler(this.OnCheckUpdatesClick);
		// 
		// creditsItem
		// 
		resources.ApplyResources(this.creditsItem, ResourceStrings.DecodeString(-412293558));
		this.creditsItem.Name = ResourceStrings.DecodeString(-412293558);
		this.creditsItem.Click += (object sender, EventArgs e) =>
		{
			using (CreditsForm credits = new CreditsForm())
			{
				credits.ShowDialog();
			}
		};
		// 
		// licenseItem
		// 
		resources.ApplyResources(this.licenseItem, ResourceStrings.DecodeString(-412293531));
		this.licenseItem.Name = ResourceStrings.DecodeString(-412293531);
		this.licenseItem.Click += (object sender, EventArgs e) =>
		{
			ShowLicenseDialog();
			UpdateWindowTitle();
		};
		// 
		// debugMenu
		// 
		resources.ApplyResources(this.debugMenu, ResourceStrings.DecodeString(-412293604));
		this.debugMenu.DropDownItems.AddRange(new ToolStripItem[] {
			this.reloadShadersItem,
			this.debugItem1,
			this.debugItem2,
			this.clearThumbnailsItem,
			this.debugItem3,
			this.debugItem4,
			this.debugItem5,
			this.testErrorReportItem,
			this.debugItem6,
			this.debugItem7,
			this.toggleStatisticsItem,
			this.debugItem8,
			this.debugItem9,
			this.debugItem10,
			this.debugItem11,
			this.debugItem12,
			this.testFormItem,
			this.debugItem13,
			this.debugSeparator1,
			this.debugItem14,
			this.debugSeparator2,
			this.debugItem15,
			this.debugItem16,
			this.debugItem17,
			this.debugSeparator3,
			this.randomEffectsItem,
			this.collectGarbageItem,
			this.isolatedStorageItem,
			this.uploadFileItem,
			this.debugItem18,
			this.restoreBackgroundSizeItem,
			this.resetBackgroundSizeItem,
			this.localizationTestItem});
		this.debugMenu.Name = ResourceStrings.DecodeString(-412293604);
		// 
		// reloadShadersItem
		// 
		resources.ApplyResources(this.reloadShadersItem, ResourceStrings.DecodeString(-412293599));
		this.reloadShadersItem.Name = ResourceStrings.DecodeString(-412293599);
		this.reloadShadersItem.Click += new EventHandler(this.OnReloadShadersClick);
		// 
		// debugItem1
		// 
		resources.ApplyResources(this.debugItem1, ResourceStrings.DecodeString(-412293410));
		this.debugItem1.Name = ResourceStrings.DecodeString(-412293410);
		// 
		// debugItem2
		// 
		resources.ApplyResources(this.debugItem2, ResourceStrings.DecodeString(-412293384));
		this.debugItem2.Name = ResourceStrings.DecodeString(-412293384);
		// 
		// clearThumbnailsItem
		// 
		resources.ApplyResources(this.clearThumbnailsItem, ResourceStrings.DecodeString(-412293503));
		this.clearThumbnailsItem.Name = ResourceStrings.DecodeString(-412293503);
		this.clearThumbnailsItem.Click += (object sender, EventArgs e) => renderer.thumbnailCache.Clear();
		// 
		// debugItem3
		// 
		resources.ApplyResources(this.debugItem3, ResourceStrings.DecodeString(-412293455));
		this.debugItem3.Name = ResourceStrings.DecodeString(-412293455);
		// 
		// debugItem4
		// 
		resources.ApplyResources(this.debugItem4, ResourceStrings.DecodeString(-412294794));
		this.debugItem4.Name = ResourceStrings.DecodeString(-412294794);
		// 
		// debugItem5
		// 
		resources.ApplyResources(this.debugItem5, ResourceStrings.DecodeString(-412294869));
		this.debugItem5.Name = ResourceStrings.DecodeString(-412294869);
		// 
		// testErrorReportItem
		// 
		resources.ApplyResources(this.testErrorReportItem, ResourceStrings.DecodeString(-412294715));
		this.testErrorReportItem.Name = ResourceStrings.DecodeString(-412294715);
		this.testErrorReportItem.Click += (object sender, EventArgs e) =>
		{
			ArgumentNullException exception = new ArgumentNullException(ResourceStrings.DecodeString(-412298315));
			Dialogs.ReportError(ResourceStrings.DecodeString(-412298658), exception, null);
		};
		// 
		// debugItem6
		// 
		resources.ApplyResources(this.debugItem6, ResourceStrings.DecodeString(-412294772));
		this.debugItem6.Name = ResourceStrings.DecodeString(-412294772);
		// 
		// debugItem7
		// 
		resources.ApplyResources(this.debugItem7, ResourceStrings.DecodeString(-412294743));
		this.debugItem7.Name = ResourceStrings.DecodeString(-412294743);
		// 
		// toggleStatisticsItem
		// 
		resources.ApplyResources(this.toggleStatisticsItem, ResourceStrings.DecodeString(-412295104));
		this.toggleStatisticsItem.Name = ResourceStrings.DecodeString(-412295104);
		this.toggleStatisticsItem.Click += (object sender, EventArgs e) => renderer.GetRenderer().ToggleStatistics();
		// 
		// debugItem8
		// 
		resources.ApplyResources(this.debugItem8, ResourceStrings.DecodeString(-412295050));
		this.debugItem8.Name = ResourceStrings.DecodeString(-412295050);
		// 
		// debugItem9
		// 
		resources.ApplyResources(this.debugItem9, ResourceStrings.DecodeString(-412295150));
		this.debugItem9.Name = ResourceStrings.DecodeString(-412295150);
		// 
		// debugItem10
		// 
		resources.ApplyResources(this.debugItem10, ResourceStrings.DecodeString(-412294975));
		this.debugItem10.Name = ResourceStrings.DecodeString(-412294975);
		// 
		// debugItem11
		// 
		resources.ApplyResources(this.debugItem11, ResourceStrings.DecodeString(-412294926));
		this.debugItem11.Name = ResourceStrings.DecodeString(-412294926);
		// 
		// debugItem12
		// 
		resources.ApplyResources(this.debugItem12, ResourceStrings.DecodeString(-412294996));
		this.debugItem12.Name = ResourceStrings.DecodeString(-412294996);
		// 
		// testFormItem
		// 
		resources.ApplyResources(this.testFormItem, ResourceStrings.DecodeString(-412294321));
		this.testFormItem.Name = ResourceStrings.DecodeString(-412294321);
		this.testFormItem.Click += new EventHandler(this.OnTestFormClick);
		// 
		// debugItem13
		// 
		resources.ApplyResources(this.debugItem13, ResourceStrings.DecodeString(-412294310));
		this.debugItem13.Name = ResourceStrings.DecodeString(-412294310);
		// 
		// debugSeparator1
		// 
		resources.ApplyResources(this.debugSeparator1, ResourceStrings.DecodeString(-412294388));
		this.debugSeparator1.Name = ResourceStrings.DecodeString(-412294388);
		// 
		// debugItem14
		// 
		resources.ApplyResources(this.debugItem14, ResourceStrings.DecodeString(-412294381));
		this.debugItem14.Name = ResourceStrings.DecodeString(-412294381);
		// 
		// debugSeparator2
		// 
		resources.ApplyResources(this.debugSeparator2, ResourceStrings.DecodeString(-412294198));
		this.debugSeparator2.Name = ResourceStrings.DecodeString(-412294198);
		// 
		// debugItem15
		// 
		resources.ApplyResources(this.debugItem15, ResourceStrings.DecodeString(-412294191));
		this.debugItem15.Name = ResourceStrings.DecodeString(-412294191);
		// 
		// debugItem16
		// 
		resources.ApplyResources(this.debugItem16, ResourceStrings.DecodeString(-412294268));
		this.debugItem16.Name = ResourceStrings.DecodeString(-412294268);
		// 
		// debugItem17
		// 
		resources.ApplyResources(this.debugItem17, ResourceStrings.DecodeString(-412294240));
		this.debugItem17.Name = ResourceStrings.DecodeString(-412294240);
		// 
		// debugSeparator3
		// 
		resources.ApplyResources(this.debugSeparator3, ResourceStrings.DecodeString(-412294545));
		this.debugSeparator3.Name = ResourceStrings.DecodeString(-412294545);
		// 
		// randomEffectsItem
		// 
		resources.ApplyResources(this.randomEffectsItem, ResourceStrings.DecodeString(-412294542));
		this.randomEffectsItem.Name = ResourceStrings.DecodeString(-412294542);
		this.randomEffectsItem.Click += (object sender, EventArgs e) =>
		{
			List<FireworkEffect> effects = new List<FireworkEffect>();
			effects.AddRange(Presets.CreateSomeRandomly(20));
			foreach (FireworkEffect effect in effects)
			{
				renderer.LoadEffect(effect, new Mortar());
			}
		};
		// 
		// collectGarbageItem
		// 
		resources.ApplyResources(this.collectGarbageItem, ResourceStrings.DecodeString(-412294602));
		this.collectGarbageItem.Name = ResourceStrings.DecodeString(-412294602);
		this.collectGarbageItem.Click += new EventHandler(this.OnCollectGarbageClick);
		// 
		// isolatedStorageItem
		// 
		resources.ApplyResources(this.isolatedStorageItem, ResourceStrings.DecodeString(-412294441));
		this.isolatedStorageItem.Name = ResourceStrings.DecodeString(-412294441);
		this.isolatedStorageItem.Click += (object sender, EventArgs e) =>
		{
			using (IsolatedStorageFile store = IsolatedStorageFile.GetMachineStoreForAssembly())
			using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(ResourceStrings.DecodeString(-412298652), FileMode.Create, store))
			{
				MessageBox.Show(stream.GetType().GetField(ResourceStrings.DecodeString(-412298633), BindingFlags.Instance | BindingFlags.NonPublic).GetValue(stream).ToString()
					+ Environment.NewLine + ResourceStrings.DecodeString(-412298748) + Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
			}
		};
		// 
		// uploadFileItem
		// 
		resources.ApplyResources(this.uploadFileItem, ResourceStrings.DecodeString(-412294519));
		this.uploadFileItem.Name = ResourceStrings.DecodeString(-412294519);
		this.uploadFileItem.Click += new EventHandler(this.OnUploadFileClick);
		// 
		// debugItem18
		// 
		resources.ApplyResources(this.debugItem18, ResourceStrings.DecodeString(-412294480));
		this.debugItem18.Name = ResourceStrings.DecodeString(-412294480);
		// 
		// restoreBackgroundSizeItem
		// 
		resources.ApplyResources(this.restoreBackgroundSizeItem, ResourceStrings.DecodeString(-412291715));
		this.restoreBackgroundSizeItem.Name = ResourceStrings.DecodeString(-412291715);
		this.restoreBackgroundSizeItem.Click += (object sender, EventArgs e) =>
		{
			GetChoreography().Environment.BackgroundImgScreenquadSize = GetChoreography().Environment.LastUsedScreenquadSized_NotSerialized;
		};
		// 
		// resetBackgroundSizeItem
		// 
		resources.ApplyResources(this.resetBackgroundSizeItem, ResourceStrings.DecodeString(-412291805));
		this.resetBackgroundSizeItem.Name = ResourceStrings.DecodeString(-412291805);
		this.resetBackgroundSizeItem.Click += new EventHandler(this.OnResetBackgroundSizeClick);
		// 
		// localizationTestItem
		// 
		resources.ApplyResources(this.localizationTestItem, ResourceStrings.DecodeString(-412291629));
		this.localizationTestItem.Name = ResourceStrings.DecodeString(-412291629);
		this.localizationTestItem.Click += new EventHandler(this.OnLocalizationTestClick);
		// 
		// helpButton
		// 
		resources.ApplyResources(this.helpButton, ResourceStrings.DecodeString(-412291702));
		this.helpButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
		this.helpButton.Image = ImageResources.ImageResource01();
		this.helpButton.Name = ResourceStrings.DecodeString(-412291702);
		this.helpButton.Click += (object sender, EventArgs e) => SystemActions.OpenHelp();
		// 
		// rightMenuItem
		// 
		resources.ApplyResources(this.rightMenuItem, ResourceStrings.DecodeString(-412291668));
		this.rightMenuItem.Name = ResourceStrings.DecodeString(-412291668);
		// 
		// topMenuStrip
		// 
		resources.ApplyResources(this.topMenuStrip, ResourceStrings.DecodeString(-412292002));
		this.topMenuStrip.Items.AddRange(new ToolStripItem[] {
			this.topMenuItem});
		this.topMenuStrip.Name = ResourceStrings.DecodeString(-412292002);
		// 
		// topMenuItem
		// 
		resources.ApplyResources(this.topMenuItem, ResourceStrings.DecodeString(-412291985));
		this.topMenuItem.Name = ResourceStrings.DecodeString(-412291985);
		// 
		// unusedItem1
		// 
		resources.ApplyResources(this.unusedItem1, ResourceStrings.DecodeString(-412291980));
		this.unusedItem1.Name = ResourceStrings.DecodeString(-412291980);
		// 
		// unusedItem2
		// 
		resources.ApplyResources(this.unusedItem2, ResourceStrings.DecodeString(-412292072));
		this.unusedItem2.Name = ResourceStrings.DecodeString(-412292072);
		// 
		// voltageGraphItem
		// 
		resources.ApplyResources(this.voltageGraphItem, ResourceStrings.DecodeString(-412291889));
		this.voltageGraphItem.Name = ResourceStrings.DecodeString(-412291889);
		// 
		// bottomMenuStrip
		// 
		resources.ApplyResources(this.bottomMenuStrip, ResourceStrings.DecodeString(-412291887));
		this.bottomMenuStrip.Name = ResourceStrings.DecodeString(-412291887);
		// 
		// recoverTimer
		// 
		this.recoverTimer.Interval = 30000;
		this.recoverTimer.Tick += new EventHandler(this.OnRecoverTimerTick);
		// 
		// MainForm
		// 
		resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.Controls.Add(this.outerContainer);
		this.Controls.Add(this.bottomMenuStrip);
		this.KeyPreview = true;
		this.Name = ResourceStrings.DecodeString(-412300390);
		this.WindowState = FormWindowState.Maximized;
		this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
		this.Shown += new EventHandler(this.OnShown);
		this.KeyDown += new KeyEventHandler(this.FormMain_KeyDown);
		this.outerContainer.ContentPanel.ResumeLayout(false);
		this.outerContainer.TopToolStripPanel.ResumeLayout(false);
		this.outerContainer.TopToolStripPanel.PerformLayout();
		this.outerContainer.ResumeLayout(false);
		this.outerContainer.PerformLayout();
		this.innerContainer.ContentPanel.ResumeLayout(false);
		this.innerContainer.ContentPanel.PerformLayout();
		this.innerContainer.ResumeLayout(false);
		this.innerContainer.PerformLayout();
		this.mainMenu.ResumeLayout(false);
		this.mainMenu.PerformLayout();
		this.topMenuStrip.ResumeLayout(false);
		this.topMenuStrip.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
