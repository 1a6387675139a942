using System;
using System.Globalization;
using System.IO;
using System.Media;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;
using ZalraLix.UI.Trial;
using ZalraLixShared;

/// <summary>
/// The program's message boxes, error reports and logs. Every message shown is also written to
/// the log. In unit test mode (L.IsInUnitTestMode) nothing is shown: the message only goes to the
/// log, so no test waits for a click.
/// </summary>
internal static class Dialogs
{
	/// <summary>
	/// A log file that lines are added to. Lines wait in memory and are appended to the file in
	/// batches, after an error and at FlushLog; lines written before the file's folder is known
	/// wait until it is.
	/// </summary>
	internal sealed class LogFile
	{
		private const int BatchLength = 4096;
		private readonly Func<string> getPath;
		private readonly StringBuilder pending = new StringBuilder();
		private readonly object sync = new object();

		internal LogFile(Func<string> getPath)
		{
			this.getPath = getPath;
		}

		/// <summary>
		/// Adds one line, preceded by the time.
		/// </summary>
		public void Write(string text)
		{
			lock (sync)
			{
				pending.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)).Append(' ').AppendLine(text);
				if (pending.Length >= BatchLength)
				{
					Flush();
				}
			}
		}

		/// <summary>
		/// Appends the waiting lines to the file. A file that cannot be written keeps them waiting.
		/// </summary>
		public void Flush()
		{
			lock (sync)
			{
				if (pending.Length == 0)
				{
					return;
				}
				try
				{
					string path = getPath();
					if (path == null)
					{
						return;
					}
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.AppendAllText(path, pending.ToString());
					pending.Length = 0;
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}
	}

	/// <summary>
	/// The program's log, in the folder named GlobalSettings.ConfigSubfolder in My Documents. Error
	/// reports that could not be sent are saved there too.
	/// </summary>
	public static readonly LogFile Log = new LogFile(() => Path.Combine(GetLogFolder(), "ZalraLix.log"));

	/// <summary>
	/// The video export log, GlobalSettings.VideoLogPath; known once the settings exist.
	/// </summary>
	public static readonly LogFile VideoEncoding = new LogFile(() => GlobalSettings.GetInstance() == null ? null : GlobalSettings.GetInstance().VideoLogPath);

	private static int errorCount;
	private static ExceptionReport lastReport;

	private static string GetLogFolder()
	{
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), GlobalSettings.ConfigSubfolder);
	}

	#region message boxes

	/// <summary>
	/// Shows one message box, titled with the edition when no caption is given.
	/// </summary>
	private static void Show(string text, string caption, MessageBoxIcon icon)
	{
		if (string.IsNullOrEmpty(caption))
		{
			caption = GlobalSettings.GetEditionTitle();
		}
		Log.Write(KindOf(icon) + ": " + text);
		if (icon == MessageBoxIcon.Error)
		{
			Interlocked.Increment(ref errorCount);
		}
		if (L.IsInUnitTestMode)
		{
			return;
		}
		MessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
	}

	/// <summary>
	/// The kind of message, as the log names it.
	/// </summary>
	private static string KindOf(MessageBoxIcon icon)
	{
		switch (icon)
		{
			case MessageBoxIcon.Error:
				return "Error";
			case MessageBoxIcon.Warning:
				return "Warning";
			case MessageBoxIcon.Information:
				return "Information";
			default:
				return "Message";
		}
	}

	public static void ShowError(string text)
	{
		Show(text, null, MessageBoxIcon.Error);
	}

	public static void ShowError(string text, DiagnosticsInfo info)
	{
		Show(text, null, MessageBoxIcon.Error);
	}

	public static void ShowError(string text, string caption, DiagnosticsInfo info)
	{
		Show(text, caption, MessageBoxIcon.Error);
	}

	/// <summary>
	/// Shows the error report window for an exception, where the user can send the report. An
	/// exception that carries its own message for the user shows just that message instead.
	/// </summary>
	public static void ShowError(string text, Exception exception, DiagnosticsInfo info)
	{
		ExceptionWithUIMessageException uiException = exception as ExceptionWithUIMessageException;
		if (uiException != null)
		{
			LogException(exception);
			Show(uiException.Message, uiException.Title, MessageBoxIcon.Error);
			return;
		}
		ShowReportForm(text, exception, info);
	}

	public static void ShowWarning(string text, DiagnosticsInfo info)
	{
		Show(text, null, MessageBoxIcon.Warning);
	}

	public static void ShowWarning(string text, string caption, DiagnosticsInfo info)
	{
		Show(text, caption, MessageBoxIcon.Warning);
	}

	/// <summary>
	/// A warning shown by a data exporter, titled with the exporter's name.
	/// </summary>
	public static void ExportWarning(string text, string exporterName)
	{
		Show(text, exporterName, MessageBoxIcon.Warning);
	}

	public static void ShowMessage(string text)
	{
		Show(text, null, MessageBoxIcon.None);
	}

	public static void ShowMessage(string text, string caption)
	{
		Show(text, caption, MessageBoxIcon.None);
	}

	public static void ShowMessage(string text, string caption, DiagnosticsInfo info)
	{
		Show(text, caption, MessageBoxIcon.None);
	}

	public static void ShowInfo(string text)
	{
		Show(text, null, MessageBoxIcon.Information);
	}

	public static void ShowInformation(string text, string caption)
	{
		Show(text, caption, MessageBoxIcon.Information);
	}

	/// <summary>
	/// A message whose text is a localization key.
	/// </summary>
	public static void Box(string key, DiagnosticsInfo info)
	{
		Show(L.Loc(key), null, MessageBoxIcon.None);
	}

	/// <summary>
	/// Beeps and shows the text, formatted with the arguments when there are any.
	/// </summary>
	public static void ShowBeep(string text, params object[] args)
	{
		if (args.Length > 0)
		{
			text = text.MyFormat(args);
		}
		if (!L.IsInUnitTestMode)
		{
			SystemSounds.Beep.Play();
		}
		Show(text, null, MessageBoxIcon.None);
	}

	/// <summary>
	/// Shows the text without waiting for it to be closed: the box runs on its own thread, so the
	/// caller (for example the render loop) goes on.
	/// </summary>
	public static void ShowNotification(string text)
	{
		Log.Write(KindOf(MessageBoxIcon.Information) + ": " + text);
		if (L.IsInUnitTestMode)
		{
			return;
		}
		string caption = GlobalSettings.GetEditionTitle();
		Thread thread = new Thread(() => MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information));
		thread.IsBackground = true;
		thread.Start();
	}

	/// <summary>
	/// Shows a longer text in a window where it can be selected and copied.
	/// </summary>
	public static void ShowText(string text, string caption)
	{
		Log.Write(caption + ": " + text);
		if (L.IsInUnitTestMode)
		{
			return;
		}
		using (LogOutput output = new LogOutput(caption, text))
		{
			output.ShowDialog();
		}
	}

	/// <summary>
	/// The text followed by the exception's message, as an error.
	/// </summary>
	public static void ShowException(string text, Exception exception)
	{
		LogException(exception);
		Show(text + Environment.NewLine + exception.Message, null, MessageBoxIcon.Error);
	}

	public static void ShowException(string text, Exception exception, DiagnosticsInfo info)
	{
		ShowException(text, exception);
	}

	/// <summary>
	/// The program may not read or write somewhere it needs to; the exception's message says
	/// where.
	/// </summary>
	public static void ShowAccessDenied(Exception exception)
	{
		LogException(exception);
		Show(exception.Message, null, MessageBoxIcon.Error);
	}

	public static void ShowMissingFileError(string text, Exception exception)
	{
		LogException(exception);
		Show(text, null, MessageBoxIcon.Error);
	}

	/// <summary>
	/// Uses the system's own out-of-memory message.
	/// </summary>
	public static void ShowOutOfMemory()
	{
		Show(new OutOfMemoryException().Message, null, MessageBoxIcon.Error);
	}

	/// <summary>
	/// Shows the trial-over screen, unless it is already open, and clears the caller's flag: the
	/// trial is no longer running. Nothing else changes; the key is checked by the caller.
	/// </summary>
	public static void ShowTrialExpired(ref bool trialRunning)
	{
		Log.Write("TrialOverScreen_jp");
		if (!L.IsInUnitTestMode && !TrialOverScreen_jp.isShowing)
		{
			using (TrialOverScreen_jp screen = new TrialOverScreen_jp())
			{
				screen.ShowDialog();
			}
		}
		trialRunning = false;
	}

	#endregion

	#region error reports

	/// <summary>
	/// Offers to send an error report for the text, with no exception.
	/// </summary>
	public static void ReportError(string text, DiagnosticsInfo info)
	{
		ShowReportForm(text, null, info);
	}

	/// <summary>
	/// Offers to send an error report for the exception.
	/// </summary>
	public static void ReportError(string text, Exception exception, DiagnosticsInfo info)
	{
		ShowReportForm(text, exception, info);
	}

	/// <summary>
	/// ReportError that never throws: a failure of the report itself is only logged.
	/// </summary>
	public static void ReportErrorNT(string text, Exception exception, DiagnosticsInfo info)
	{
		try
		{
			ReportError(text, exception, info);
		}
		catch (Exception reportException)
		{
			LogAndIgnore(reportException);
		}
	}

	private static void ShowReportForm(string text, Exception exception, DiagnosticsInfo info)
	{
		text = text ?? string.Empty;
		Log.Write(KindOf(MessageBoxIcon.Error) + ": " + text);
		if (exception != null)
		{
			LogException(exception);
		}
		Interlocked.Increment(ref errorCount);
		if (L.IsInUnitTestMode)
		{
			return;
		}
		using (ErrorReportingForm form = new ErrorReportingForm(text, exception, info))
		{
			form.ShowDialog();
		}
	}

	/// <summary>
	/// The report that the error report window sends; it is kept so that it can be saved when
	/// sending fails.
	/// </summary>
	public static ExceptionReport GenerateReport(Exception exception, MemoryStats memoryStats, string whatDidYouDo, string comment)
	{
		ExceptionReport report = new ExceptionReport(exception, memoryStats, whatDidYouDo, comment);
		lastReport = report;
		return report;
	}

	/// <summary>
	/// Sending failed: the last report is saved to the log folder for a manual upload, and the
	/// text tells the user so.
	/// </summary>
	public static void ReportToServerAndShowUIWithoutSending(string text, DiagnosticsInfo info)
	{
		if (lastReport != null)
		{
			try
			{
				Directory.CreateDirectory(GetLogFolder());
				File.WriteAllText(Path.Combine(GetLogFolder(), "ErrorReport.xml"), lastReport.GetXML());
			}
			catch (IOException e)
			{
				LogAndIgnore(e);
			}
			catch (UnauthorizedAccessException e)
			{
				LogAndIgnore(e);
			}
		}
		ShowError(text, info);
	}

	/// <summary>
	/// The number of errors shown or reported so far.
	/// </summary>
	public static int GetErrorCount()
	{
		return errorCount;
	}

	#endregion

	#region log

	private static void WriteException(string kind, Exception exception)
	{
		Log.Write(kind + ": " + GetErrorText(exception));
		Log.Flush();
	}

	public static void LogError(Exception exception)
	{
		WriteException("Error", exception);
	}

	public static void LogException(Exception exception)
	{
		WriteException("Exception", exception);
	}

	/// <summary>
	/// For exceptions that are deliberately not passed on.
	/// </summary>
	public static void LogAndIgnore(Exception exception)
	{
		WriteException("Ignored", exception);
	}

	/// <summary>
	/// For exceptions that are only of interest when debugging; they are logged.
	/// </summary>
	public static void DebugExceptionHandler(Exception exception)
	{
		System.Diagnostics.Debug.WriteLine(exception);
		WriteException("Debug", exception);
	}

	/// <summary>
	/// Writes all waiting log lines to their files; the start calls it on the way out.
	/// </summary>
	public static void FlushLog()
	{
		Log.Flush();
		VideoEncoding.Flush();
	}

	/// <summary>
	/// Type and message of the exception and of each inner exception, on one line.
	/// </summary>
	public static string FormatException(Exception exception)
	{
		StringBuilder text = new StringBuilder();
		for (Exception e = exception; e != null; e = e.InnerException)
		{
			if (e != exception)
			{
				text.Append(" ---> ");
			}
			text.Append(e.GetType().FullName).Append(": ").Append(e.Message);
		}
		return text.ToString();
	}

	/// <summary>
	/// All the exception tells: types, messages and stack traces, inner exceptions included.
	/// </summary>
	public static string GetErrorText(Exception exception)
	{
		return exception == null ? string.Empty : exception.ToString();
	}

	/// <summary>
	/// The error's text for a written report such as the effect load errors; empty for none.
	/// </summary>
	public static string addErrorToReport(Exception exception)
	{
		return GetErrorText(exception);
	}

	#endregion
}
