/*
 * Starts the application: Main wraps Run and shows a message box for any exception that escapes
 * it. Run installs global exception handlers and loads settings and localization. It turns
 * command-line arguments into a render job or window options, creates the RenderWindow, starts a
 * splash thread, and runs the engine framework. StartupContext holds the window and splash shared
 * by both threads. Afterwards, remaining forms are closed, graphics are shut down, the recover
 * file is deleted, and a reminder may start on a new thread.
 */
using ZalraLix;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security;
using System.Threading;
using System.Windows.Forms;

static class Program
{
	private sealed class StartupContext
	{
		public RenderWindow mainWindow;

		public ZalraLix.UI.SplashScreen2 splash;

		/// <summary>
		/// Runs the splash's own message loop on the calling thread, which Run starts separately.
		/// Returns at once when no splash was created.
		/// </summary>
		public void RunSplash()
		{
			if (splash == null)
			{
				return;
			}
			try
			{
				splash.Show();
				Application.Run(splash);
				splash.Dispose();
			}
			catch (ObjectDisposedException)
			{
			}
		}

		/// <summary>
		/// Hands CloseSplashOnUi to the splash through InvokeIfNecessary; InvalidOperationException
		/// is ignored.
		/// </summary>
		public void DismissSplash()
		{
			try
			{
				if (splash != null)
				{
					ZalraLix.UI.SplashScreen2 a = splash;
					a.InvokeIfNecessary(new Action(CloseSplashOnUi));
				}
			}
			catch (InvalidOperationException)
			{
			}
		}

		/// <summary>
		/// Stores the window's renderer in currentShow so later error reports can include its
		/// diagnostic state.
		/// </summary>
		public void LoadErrorContext()
		{
			Program.currentShow = mainWindow.GetRenderer();
		}

		public void CloseSplashOnUi()
		{
			try
			{
				if (splash != null)
				{
					splash.FadeOutAndClose();
				}
			}
			catch (InvalidOperationException)
			{
			}
		}
	}

	/// <summary>
	/// A copy of Application.OpenForms, because closing a form changes that live collection.
	/// </summary>
	private sealed class FormsSnapshot
	{
		public List<Form> OpenForms;
	}

	private sealed class FormCloser
	{
		public FormsSnapshot forms;

		public StartupContext owner;

		public int index;

		/// <summary>
		/// Closes the form at whatever index the closer holds when this runs; disposed forms and
		/// out-of-range indexes are ignored.
		/// </summary>
		public void CloseForm()
		{
			try
			{
				forms.OpenForms[index].Close();
			}
			catch (ObjectDisposedException)
			{
			}
			catch (ArgumentOutOfRangeException)
			{
			}
		}
	}

	private static FireworkShow currentShow;

	private static Action openGuideAction;

	private static ThreadStart reminderStart;

	public static bool showAdsEnabled = true;

	private static void OnThreadException(object a, ThreadExceptionEventArgs b)
	{
		ReportException(b.Exception);
	}

	private static void OnUnhandledException(object a, UnhandledExceptionEventArgs b)
	{
		ReportException((Exception)b.ExceptionObject);
	}

	private static void ReportException(Exception a)
	{
		// Both global handlers end here; the diagnostics omit show state while currentShow is
		// still null.
		Dialogs.ShowError(string.Empty, a, DiagnosticsInfo.Collect((currentShow == null) ? null : currentShow.GetDiagnosticState()));
	}

	private static void OpenGuide()
	{
		SystemActions.OpenLocalizedGuide();
	}

	private static void ShowReminder()
	{
		ReminderForm reminderForm = new ReminderForm();
		if (!global::PyroSoundLib.PyroSoundEngine.ThreadedLoading)
		{
			reminderForm.Text = ZalraLix.L.Loc(ResourceStrings.DecodeString(-412349100));
		}
		reminderForm.ShowDialog();
	}

	[STAThread]
	private static int Main(string[] args)
	{
		try
		{
			// Run returns 0 on a normal exit, 1 after a reported failure, and -1 when settings
			// loading is aborted or the window cannot be created.
			return Run(args);
		}
		catch (FileNotFoundException ex)
		{
			// A missing file whose name contains one fixed string gets its own message; any other
			// missing file is named in a generic message.
			if (ex.FileName.Contains(ResourceStrings.DecodeString(-412350942)))
			{
				MessageBox.Show(ResourceStrings.DecodeString(-412350921), ResourceStrings.DecodeString(-412350832), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else
			{
				MessageBox.Show(ResourceStrings.DecodeString(-412350786) + ex.FileName + Environment.NewLine + ResourceStrings.DecodeString(-412352165), ResourceStrings.DecodeString(-412352211), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		catch (Exception ex2)
		{
			MessageBox.Show(ResourceStrings.DecodeString(-412352206) + Dialogs.GetErrorText(ex2) + Environment.NewLine + ResourceStrings.DecodeString(-412352025), ResourceStrings.DecodeString(-412289100), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		return 0;
	}

	internal static void InitializeLocalization()
	{
		ZalraLix.L.Init(ResourceStrings.DecodeString(-412352107), new ResourceManager(ResourceStrings.DecodeString(-412352079), typeof(MainForm).Assembly));
	}

	[STAThread]
	private static int Run(string[] a)
	{
		StartupContext context = new StartupContext();
		try
		{
			try
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(defaultValue: false);
				// Installed before any window exists, so exceptions on the UI thread or unhandled
				// elsewhere are reported from then on.
				AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
				Application.ThreadException += OnThreadException;
				SlimEngine.MyRandom.Init();
				InitializeLocalization();
				ZalraLix.SerializeHelper.executingAssembly = Assembly.GetExecutingAssembly();
				ZalraLix.GlobalSettings.InitializePaths();
				ZalraLix.GlobalSettings globalSettings = null;
				try
				{
					globalSettings = new ZalraLix.GlobalSettings();
					ZalraLix.UserSettings obj = ZalraLix.GlobalSettings.CurrentUserSettings;
					// Counts program starts; the checked add throws instead of wrapping at
					// int.MaxValue.
					obj.NrProgramStarts = checked(obj.NrProgramStarts + 1);
				}
				catch (ZalraLix.UserWantsAbortException)
				{
					// Settings construction can be aborted by the user, which ends startup with -1
					// before any window exists.
					return -1;
				}
				// Happens once per settings: after the path opens, the TrialEdition key is stored,
				// so later starts skip it.
				if (!ZalraLix.GlobalSettings.CurrentUserSettings.AfterInstallShown.ContainsKey(ZalraLixShared.EditionEnum.TrialEdition))
				{
					SystemActions.OpenPath(ZalraLix.GlobalSettings.GetModeSuffix(), false);
					ZalraLix.GlobalSettings.CurrentUserSettings.AfterInstallShown.Add(ZalraLixShared.EditionEnum.TrialEdition, value: true);
				}
				bool flag = false;
				Size windowSize = default(Size);
				RenderJob renderJob = null;
				// Three to five arguments describe a render job. a[0] picks its kind by prefix,
				// a[1] and a[2] have one substring removed, a[3] holds optional options, and a
				// fifth argument equal to a fixed string clears the job's last flag.
				if (a.Length == 3 || a.Length == 4 || a.Length == 5)
				{
					if (a[0].StartsWith(ResourceStrings.DecodeString(-412352444)))
					{
						ZalraLix.GlobalSettings.CurrentUserSettings.LastOpenedShow = string.Empty;
						string text = a[1].Replace(ResourceStrings.DecodeString(-412316290), string.Empty);
						string text2 = a[2].Replace(ResourceStrings.DecodeString(-412316290), string.Empty);
						string options = string.Empty;
						if (a.Length >= 4)
						{
							options = a[3];
						}
						VideoRenderJob videoJob = new VideoRenderJob(text, text2, options, a.Length < 5 || a[4] != ResourceStrings.DecodeString(-412328275));
						renderJob = videoJob;
						if (a[0].Contains(ResourceStrings.DecodeString(-412352432)))
						{
							new ScreenshotCapture(videoJob);
						}
					}
					else if (a[0].StartsWith(ResourceStrings.DecodeString(-412352385)))
					{
						renderJob = new ScreenshotTestRunner();
					}
				}
				// A single fixed argument sets the window flag and a 1024x768 size for the
				// RenderWindow constructor.
				if (a.Length == 1 && a[0] == ResourceStrings.DecodeString(-412352499))
				{
					flag = true;
					windowSize = new Size(1024, 768);
				}
				if (ZalraLix.GlobalSettings.IsPortableMode)
				{
					ZalraLix.GlobalSettings.ProductPrefix = ResourceStrings.DecodeString(-412352485);
				}
				context.mainWindow = null;
				try
				{
					context.mainWindow = new RenderWindow(flag, windowSize, globalSettings);
				}
				catch (Exception ex)
				{
					// A partly built window is disposed and the field set to null before the error
					// is shown and -1 is returned.
					ZalraLix.Utility.DisposeAndNull(ref context.mainWindow);
					Dialogs.ShowError(ResourceStrings.DecodeString(-412352462), ex, null);
					return -1;
				}
				context.splash = null;
				// The splash is created only when a file under the standard content root is
				// missing and the program is not in portable mode.
				if (!File.Exists(ZalraLix.GlobalSettings.GetStandardContentRoot() + ResourceStrings.DecodeString(-412352317)) && !ZalraLix.GlobalSettings.IsPortableMode)
				{
					StartupContext splashOwner = context;
					if (openGuideAction == null)
					{
						openGuideAction = OpenGuide;
					}
					splashOwner.splash = new ZalraLix.UI.SplashScreen2(openGuideAction, ImageResources.ImageResource33());
				}
				try
				{
					// The thread starts even without a splash; RunSplash then returns at once.
					new Thread(context.RunSplash).Start();
					Random random = new Random();
					// Next(3) yields 0 to 2, so the enum value is 1, 2 or 3; portable mode
					// replaces it with undefined.
					ZalraLix.UserSettings.TLAV trialVersion = (ZalraLix.UserSettings.TLAV)checked(random.Next(3) + 1);
					if (ZalraLix.GlobalSettings.IsPortableMode)
					{
						trialVersion = ZalraLix.UserSettings.TLAV.undefined;
					}
					DateTime utcReleaseDate = ZalraLix.UserSettings.GetReleaseDate(trialVersion);
					bool isTrial;
					long trialLength;
					// Sets the window's start time and reports trial status and length; the random
					// choice is saved only when isTrial is true.
					context.mainWindow.startTimeBinary = PyroSoundLib.PyroSoundEngine.GetVersionInfo(Assembly.GetExecutingAssembly().GetName().Version, utcReleaseDate, out isTrial, out trialLength);
					if (isTrial)
					{
						ZalraLix.GlobalSettings.CurrentUserSettings.TrialLengthABTestVersion = trialVersion;
					}
					MainForm.clockBinary = trialLength;
				}
				catch (SecurityException ex2)
				{
					// Access failures are shown, and startup continues.
					Dialogs.ShowAccessDenied(ex2);
				}
				catch (UnauthorizedAccessException ex3)
				{
					Dialogs.ShowAccessDenied(ex3);
				}
				// Becomes true once the window is shown; until then, the finally block terminates
				// the window.
				bool flag2 = false;
				try
				{
					try
					{
						if (a.Length == 1)
						{
							if (a[0] == ResourceStrings.DecodeString(-412352282))
							{
								context.mainWindow.SetIgnoringResize(false);
							}
							else if (a[0] == ResourceStrings.DecodeString(-412352268))
							{
								context.mainWindow.benchmarkMode = true;
							}
							// num is where a tail as long as value starts; for example, a
							// 12-character argument and a 4-character value give 8. It is negative
							// when the argument is shorter.
							string text3 = a[0].Trim();
							string value = ResourceStrings.DecodeString(-412289924);
							string value2 = ResourceStrings.DecodeString(-412287607);
							int num = checked(text3.Length - value.Length);
							if (num >= 0)
							{
								// A match opens the argument as the show, with load errors
								// reported and the recover file kept; otherwise, a match of the
								// second string from the same offset marks it as a pending file.
								if (text3.Substring(num, value.Length).Contains(value))
								{
									context.mainWindow.showLoadErrors = true;
									context.mainWindow.lastShowPath = text3;
									context.mainWindow.keepRecoverFile = true;
								}
								else if (text3.Substring(num, value2.Length).Contains(value2))
								{
									context.mainWindow.pendingFileName = text3;
								}
							}
							// A fixed argument also makes the sound engine save with an empty
							// string and runs MaintenanceTool, then startup continues.
							if (text3 == ResourceStrings.DecodeString(-412352379))
							{
								global::PyroSoundLib.PyroSoundEngine.Save(string.Empty);
								MaintenanceTool.Run();
							}
						}
						if (renderJob != null)
						{
							context.mainWindow.scriptHost = renderJob;
						}
						// Called directly before the recover prompt, so the splash is dismissed
						// before the message box appears, and also subscribed to OnInitFinished.
						System.Action init_action = context.DismissSplash;
						if (ZalraLix.GlobalSettings.GetInstance() == null)
						{
							throw new InvalidOperationException(ResourceStrings.DecodeString(-412352341));
						}
						// A leftover recover file triggers a prompt; Yes loads it as the show and
						// clears keepRecoverFile.
						if (File.Exists(ZalraLix.GlobalSettings.GetInstance().RecoverFilename))
						{
							init_action();
							if (MessageBox.Show(ZalraLix.L.Loc(ResourceStrings.DecodeString(-412351673)), ZalraLix.L.Loc(ResourceStrings.DecodeString(-412351633)), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							{
								context.mainWindow.lastShowPath = ZalraLix.GlobalSettings.GetInstance().RecoverFilename;
								context.mainWindow.keepRecoverFile = false;
								context.mainWindow.showLoadErrors = true;
							}
						}
						context.mainWindow.commandArgs = a;
						context.mainWindow.Show();
						flag2 = true;
						SlimEngine.Framework framework = new SlimEngine.Framework(context.mainWindow, context.mainWindow);
						framework.OnInitFinished += init_action;
						framework.OnInitFinished += context.LoadErrorContext;
						framework.Run();
					}
					catch (DirectoryNotFoundException ex4)
					{
						Dialogs.ShowWarning(ResourceStrings.DecodeString(-412351622) + Environment.NewLine + ResourceStrings.DecodeString(-412301265) + ex4.Message, ResourceStrings.DecodeString(-412351546), null);
						// Shown as a warning, then turned into an exception the outer handler ends
						// with 1 without a second report.
						throw new ExitAndDoNotReportException();
					}
					catch (Exception ex5)
					{
						SlimEngine.SlimException ex6 = ex5 as SlimEngine.SlimException;
						// A missing OpenAL becomes an exit message naming the default config;
						// other errors are logged and rethrown to the outer handlers.
						if (ex6 != null && ex6.InternalCode == SlimEngine.SlimException.InternalCodeEnum.NoOpenALInstalled)
						{
							throw new ExitAndDoNotReportException(ResourceStrings.DecodeString(-412351513) + ZalraLix.GlobalSettings.DefaultConfigName + ResourceStrings.DecodeString(-412351898) + Environment.NewLine + Environment.NewLine + ResourceStrings.DecodeString(-412301265) + ex5.Message);
						}
						Dialogs.LogError(ex5);
						throw;
					}
				}
				finally
				{
					if (!flag2 && context.mainWindow != null)
					{
						context.mainWindow.Terminate();
					}
					try
					{
						FormsSnapshot snapshot = new FormsSnapshot();
						snapshot.OpenForms = new List<Form>();
						foreach (Form openForm in Application.OpenForms)
						{
							snapshot.OpenForms.Add(openForm);
						}
						FormCloser closer = new FormCloser();
						closer.forms = snapshot;
						closer.owner = context;
						// Forms are closed from last to first, and null or disposed entries are
						// skipped.
						closer.index = checked(snapshot.OpenForms.Count - 1);
						while (closer.index >= 0)
						{
							if (snapshot.OpenForms[closer.index] != null && !snapshot.OpenForms[closer.index].IsDisposed)
							{
								snapshot.OpenForms[closer.index].InvokeIfNecessary(new Action(closer.CloseForm));
							}
							closer.index = checked(closer.index - 1);
						}
					}
					catch (ObjectDisposedException)
					{
					}
				}
			}
			catch (FileNotFoundException ex7)
			{
				// Each outer handler reports its kind of error and returns 1; the finally below
				// still runs.
				Dialogs.ShowMissingFileError(ResourceStrings.DecodeString(-412351886) + ex7.FileName + Environment.NewLine + ResourceStrings.DecodeString(-412351981), ex7);
				return 1;
			}
			catch (ZalraLix.CorruptInstallationException ex8)
			{
				MessageBox.Show(ex8.Message + Environment.NewLine + ResourceStrings.DecodeString(-412351795), ResourceStrings.DecodeString(-412352211), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return 1;
			}
			catch (OutOfMemoryException)
			{
				Dialogs.ShowOutOfMemory();
				return 1;
			}
			catch (SlimDX.Direct3D9.Direct3D9Exception ex9)
			{
				Dialogs.ShowError(ResourceStrings.DecodeString(-412351830), ex9, null);
				return 1;
			}
			catch (ZalraLix.OutOfVideoMemoryException ex10)
			{
				Dialogs.ShowOutOfMemory();
				Dialogs.ShowError(ResourceStrings.DecodeString(-412351820), ex10, null);
				return 1;
			}
			catch (ExitAndDoNotReportException ex11)
			{
				if (!string.IsNullOrEmpty(ex11.Message))
				{
					Dialogs.ShowMessage(ex11.Message, null);
				}
				return 1;
			}
			catch (Exception ex12)
			{
				Dialogs.ShowError(string.Empty, ex12, null);
				return 1;
			}
		}
		finally
		{
			// Runs on every exit from the block, including the early returns of -1 and 1.
			SlimEngine.SlimGraphics.Shutdown();
			Dialogs.FlushLog();
		}
		try
		{
			// Reached only after a normal run; deletion failures are ignored.
			if (File.Exists(ZalraLix.GlobalSettings.GetInstance().RecoverFilename))
			{
				File.Delete(ZalraLix.GlobalSettings.GetInstance().RecoverFilename);
			}
		}
		catch
		{
		}
		// The reminder starts on a new thread when the key is not accepted and showAdsEnabled is
		// true.
		if (!ActivationForm.IsKeyAccepted(MainForm.errorLogText) && showAdsEnabled)
		{
			if (reminderStart == null)
			{
				reminderStart = ShowReminder;
			}
			Thread thread = new Thread(reminderStart);
			thread.Start();
		}
		return 0;
	}
}
