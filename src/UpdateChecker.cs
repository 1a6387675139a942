/*
 * Checks a version server for newer releases of the application and its plugins, tells the user,
 * and can download, verify and hand off an installer. Both public entry points run CheckForUpdates
 * behind a wait dialog. It builds the product list and calls FetchUpdateInfo for each product to
 * query the server and compare versions, then shows a server-supplied popup, offers an upgrade or
 * reports up to date. An accepted upgrade goes to DownloadAndInstallUpdate, which downloads the
 * MSI to a fresh temp folder, checks its RSA signature, then starts a helper with the current
 * process id and exits the application.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using ZalraLix;
using ZalraLix.Plugins;

internal sealed class UpdateChecker {
	/// <summary>
	/// Flag values are not sent as such; CheckForUpdates derives them from the count of trailing
	/// whitespace characters on the popup fingerprint, so two trailing spaces give Auto_Popup and
	/// three give Always_Show plus Auto_Popup.
	/// </summary>
	[Flags]
	private enum UpdatePromptMode : int {
		None = 0,
		Always_Show = 1,
		Auto_Popup = 2
	}
	/// <summary>
	/// May be null, in which case only the main application is checked.
	/// </summary>
	private PluginLoader pluginLoader;
	/// <summary>
	/// Sent URL-encoded with every version request.
	/// </summary>
	private string userToken;
	public UpdateChecker(PluginLoader pluginLoader, string userToken) {
		this.pluginLoader = pluginLoader;
		this.userToken = userToken;
	}
	/// <summary>
	/// The main application always comes first, so it is checked and prompted before any plugin.
	/// </summary>
	protected IList<ProductInfo> BuildProductList() {
		List<ProductInfo> list = new List<ProductInfo>();
		list.Add(new ProductInfo(GlobalSettings.GetDevelopmentLabel(), GlobalSettings.ApplicationVersion, GlobalSettings.ProductPrefix));
		bool flag = this.pluginLoader != null;
		if (flag) {
			list.AddRange(this.pluginLoader.GetProductInfos());
		}
		return list;
	}
	/// <summary>
	/// Returns true only when the product's current version is lower than the server's; the out
	/// values start empty so optional elements missing from the reply read as empty strings.
	/// </summary>
	private bool FetchUpdateInfo(ProductInfo product, out string version, out string downloadUrl, out string popupText, out string popupFingerprint, out string signature) {
		version = string.Empty;
		downloadUrl = string.Empty;
		popupText = string.Empty;
		popupFingerprint = string.Empty;
		signature = string.Empty;
		bool result;
		using (HttpTransfer transfer = new HttpTransfer()) {
			// The base address falls back to the built-in default when no update server is
			// configured, and each query value from the product, key and token is URL-encoded.
			string address = string.Concat(new object[] {
				GlobalSettings.ServerAddress(GlobalSettings.UpdateServer, string.Empty, "http://version.sybevo.nl/") + "v1.aspx/CheckForUpdatesRequest?productVersion=",
				nf.tju(),
				"&productName=",
				ZalraLixShared.EditionEnum.HotSpring96,
				"&productTag=",
				HttpUtility.UrlEncode(product.Tag),
				"&applicationKey=",
				HttpUtility.UrlEncode("PK12654"),
				"&userToken=",
				HttpUtility.UrlEncode(this.userToken)
			});
			string text = transfer.DownloadString(address);
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, the parser fetches no external DTDs or entities named in the
			// response.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(text);
			XmlElement xmlElement = xmlDocument["CheckForUpdatesResult"];
			version = xmlElement["ProductVersion"].InnerText;
			downloadUrl = xmlElement["DownloadUrl"].InnerText;
			// PopupText, PopupFingerprint and the signature are optional elements, while
			// ProductVersion and DownloadUrl are read without a null check.
			XmlElement xmlElement2 = xmlElement["PopupText"];
			bool flag2 = xmlElement2 != null;
			if (flag2) {
				popupText = xmlElement2.InnerText;
			}
			XmlElement xmlElement3 = xmlElement["PopupFingerprint"];
			bool flag3 = xmlElement3 != null;
			if (flag3) {
				popupFingerprint = xmlElement3.InnerText;
			}
			XmlElement xmlElement4 = xmlElement["MSI_RSA_Signature64"];
			bool flag4 = xmlElement4 != null;
			if (flag4) {
				signature = xmlElement4.InnerText;
			}
			MyVersion myVersion = new MyVersion(new Version(version));
			MyVersion myVersion2 = new MyVersion(product.CurrentVersion);
			result = myVersion2.IsLowerThan(myVersion);
		}

		return result;
	}
	internal void CheckForUpdates(bool showErrors, bool showUpToDate, out bool failed) {
		failed = false;
		try {
			IList<ProductInfo> list = this.BuildProductList();
			foreach (ProductInfo current in list) {
				// If the subtraction throws, the span stays at MinValue, whose TotalDays is far
				// below 4, so the first-run rule below treats the user as new.
				TimeSpan timeSpan = TimeSpan.MinValue;
				try {
					timeSpan = DateTime.Now.Subtract(GlobalSettings.CurrentUserSettings.FirstRunB);
				} catch (ArgumentOutOfRangeException) {
				}
				string downloadUrl;
				string version;
				string fingerprint;
				string popupText;
				string signature;
				bool flag = this.FetchUpdateInfo(current, out version, out downloadUrl, out popupText, out fingerprint, out signature);
				// Popups whose text contains "google" are held back during the first four days
				// after first run; that case falls through to the else branch like an up-to-date
				// result.
				if (flag && !(popupText.Contains("google") && timeSpan.TotalDays < 4.0)) {
					// A popup is shown only when both text and fingerprint are present and the
					// settings do not record this pair as already seen.
					bool flag3 = popupText != string.Empty && fingerprint != string.Empty && GlobalSettings.CurrentUserSettings.IsUpdatePopupNew(popupText, fingerprint);
					if (flag3) {
						// TrimEnd with an empty array trims whitespace, so for "abc\t\t" the mode
						// is 6 − 3 = 2, Auto_Popup.
						UpdatePromptMode mode = (UpdatePromptMode)(fingerprint.Length - fingerprint.TrimEnd(new char[0]).Length);
						// Auto_Popup skips the question; otherwise the trimmed fingerprint is the
						// message the user answers.
						bool flag4 = ZalraLix.ExtensionMethodsShared.Has(mode, UpdatePromptMode.Auto_Popup) || MessageBox.Show(fingerprint.TrimEnd(new char[0]), "Popup message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
						// The server's popup text is opened only as a web address, never as a local path.
						if (flag4 && Uri.TryCreate(popupText, UriKind.Absolute, out Uri popupAddress) && (popupAddress.Scheme == Uri.UriSchemeHttp || popupAddress.Scheme == Uri.UriSchemeHttps)) {
							SystemActions.OpenPath(string.Concat(new string[] {
								popupText,
								"&applicationKey=",
								Convert.ToBase64String(Encoding.UTF8.GetBytes("PK12654")),
								"&editionId=",
								ZalraLixShared.EditionEnum.HotSpring96.ToString()
							}), true);
						}
						// Without Always_Show the pair is recorded as shown, so the same popup
						// will not appear on a later check.
						bool flag6 = ZalraLix.ExtensionMethodsShared.Has(mode, UpdatePromptMode.Always_Show);
						if (!flag6) {
							GlobalSettings.CurrentUserSettings.MarkUpdatePopupShown(popupText, fingerprint);
						}
					} else {
						bool flag7 = MessageBox.Show(string.Concat(new string[] {
							L.Get("Please upgrade to ", string.Empty),
							"\r\n\r\nOld version: ",
							version,
							" - New version: ",
							L.Get("http://www.sybevo.nl/HotSpring/ng/", string.Empty)
						}), current.HumanReadableName + " - Sybevo Online Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
						if (flag7) {
							UpdateChecker.DownloadAndInstallUpdate(current, version, downloadUrl, signature);
						}
					}
				} else {
					// An empty version means the server gave none, which counts as a failure
					// rather than as up to date.
					bool flag8 = !string.IsNullOrEmpty(version);
					if (flag8) {
						string caption = current.HumanReadableName;
						string message;
						if (!ActivationForm.IsKeyAccepted(MainForm.errorLogText)) {
							message = L.Loc("HotSpring is currently up to date.");
						} else {
							message = L.Loc("HotSpring is currently up to date, and license-valid.");
							caption = caption + " /// " + L.Loc("PERSONALISED COPY - NOT FOR REDISTRIBUTION");
						}
						if (showUpToDate) {
							MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					} else {
						// Only this per-product case sets failed without a message; the loop
						// carries on with the next product.
						failed = true;
					}
				}
			}
		} catch (WebException) {
			failed = true;
			if (showErrors) {
				MessageBox.Show(L.Loc("Unable to connect to server right now, please try again later."));
			}
		} catch (XmlException ex) {
			failed = true;
			if (showErrors) {
				MessageBox.Show(L.Loc("Unable to connect to server right now, please try again later.") + Environment.NewLine + ex.Message);
			}
		}
	}
	/// <summary>
	/// Static, so it relies only on its arguments and global settings, not on the checker's plugin
	/// loader or token.
	/// </summary>
	private static void DownloadAndInstallUpdate(ProductInfo product, string version, string downloadUrl, string signature) {
		UpdateChecker.DownloadCompletionTracker tracker = new UpdateChecker.DownloadCompletionTracker();
		// A random folder name keeps each download apart from earlier runs.
		DirectoryInfo directoryInfo = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		string fullName = directoryInfo.FullName;
		string text = Path.Combine(fullName, "HotSpring.msi");
		tracker.CompletedArgs = null;
		using (HttpTransfer transfer = new HttpTransfer()) {
			transfer.DownloadFileCompleted += tracker.OnDownloadCompleted;
			using (ProgressDialog progressDialog = new ProgressDialog(transfer, L.Loc("Downloading update..."), ProgressDialog.TransferKind.DownloadFile)) {
				transfer.DownloadFileAsync(new Uri(downloadUrl), text);
				progressDialog.RunModal();
			}
		}
		// CompletedArgs is set only by the completion handler; if it is still null after the modal
		// dialog closes, the method does nothing more.
		bool flag = tracker.CompletedArgs == null;
		if (!flag) {
			bool flag2 = tracker.CompletedArgs.Error != null;
			if (flag2) {
				Dialogs.LogException(tracker.CompletedArgs.Error);
				Dialogs.ShowWarning(L.Loc("Downloading the update failed."), null);
			} else {
				bool flag3 = ZalraLix.ExtensionMethodsShared.IsNullOrEmpty(signature);
				if (flag3) {
					Dialogs.ShowWarning("The downloaded update could not be verified. The update is not signed.", null);
					return;
				}
				using (RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider()) {
					rSACryptoServiceProvider.FromXmlString("<RSAKeyValue><Modulus>t1y198GvQos9KN3GlxXZvYioVgei/Lly3h+OYYG4+X7KVniixNZlDi/S220q4paFuCENvttP8j836yvX4vrnbb6CFN/rlXa1xQnify/dNZD7tQEZxHmEyY0OUlLowrFN97zTtVEQ/pnWJ42LJXqSNyHyegD+hqLguD6/9h2Sldk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
					bool flag4;
					try {
						// The signature is base64 RSA over an MD5 digest of the whole downloaded
						// file; bad base64 counts the same as a failed check.
						flag4 = !rSACryptoServiceProvider.VerifyData(File.ReadAllBytes(text), "md5", Convert.FromBase64String(signature));
					} catch (FormatException) {
						flag4 = true;
					}
					if (flag4) {
						Dialogs.ShowWarning("The downloaded update could not be verified. The update is signed, but the downloaded file breaks that signature.", null);
						return;
					}
				}
				string text2 = GlobalSettings.ApplicationDirectory + "HotSpring.msi";
				bool flag6 = !File.Exists(text2);
				if (flag6) {
					Dialogs.ShowWarning("Embedded update file '" + text2 + "' does not exist!", null);
				} else {
					// The helper that performs the install is the application's own HotSpring.msi
					// file, copied next to the download under the name msiexec.exe.
					string text3 = Path.Combine(fullName, "msiexec.exe");
					File.Copy(text2, text3);
					string text4 = GlobalSettings.GetStandardContentRoot();
					string text5 = GlobalSettings.ApplicationDirectory + Path.GetFileName(Assembly.GetExecutingAssembly().Location);
					// For process id 4242 the line reads "prefix" --process_to_wait 4242
					// --msi_file "temp\HotSpring.msi" --local_dir "root" --exe_to_start "app.exe",
					// so the helper can wait, install and restart.
					string arguments = string.Concat(new object[] {
						'"',
						GlobalSettings.ProductPrefix,
						"\" --process_to_wait ",
						Process.GetCurrentProcess().Id,
						" --msi_file \"",
						text,
						"\" --local_dir \"",
						text4,
						"\" --exe_to_start \"",
						text5,
						"\""
					});
					// Exit is only requested here; the method keeps running, so the helper is
					// still started.
					Application.Exit();
					try {
						Process.Start(text3, arguments);
					} catch (Win32Exception) {
						bool flag7 = MessageBox.Show("The automated update utility could not be run. Would you like to download and run the installer manually instead?", "Unable to run msiexec", MessageBoxButtons.OKCancel) == DialogResult.OK;
						if (flag7) {
							SystemActions.OpenPath(downloadUrl, true);
						}
					}
					// Cleared after the launch attempt whether or not the helper started.
					Program.showAdsEnabled = false;
				}
			}
		}
	}
	/// <summary>
	/// Errors and the up-to-date message are both shown, and the failed result is ignored.
	/// </summary>
	internal void CheckForUpdatesManually() {
		using (WaitDialog waitDialog = new WaitDialog(L.Loc("Connecting to update server...") + "\r\n\r\nPlease do *NOT* sign in with Gmail, we don't have Gmail.")) {
			waitDialog.ShowInSeparateThread();
			bool flag;
			this.CheckForUpdates(true, true, out flag);
		}
	}
	internal void CheckForUpdatesAutomatically() {
		bool autoUpdate = GlobalSettings.CurrentUserSettings.AutoUpdate;
		if (autoUpdate) {
			// Automatic checks run at most once every five days.
			bool flag = DateTime.Now.Subtract(GlobalSettings.CurrentUserSettings.LastAutoUpdateTime).TotalDays > 5.0;
			if (flag) {
				using (WaitDialog waitDialog = new WaitDialog(L.Loc("Connecting to update server...") + "\r\n\r\nPlease do *NOT* sign in with Gmail, we don't have Gmail.")) {
					waitDialog.ShowInSeparateThread();
					bool flag2;
					this.CheckForUpdates(false, false, out flag2);
					// The check time is recorded even when CheckForUpdates reported failure.
					UserSettings.RecordAutoUpdateCheck();
				}
			}
		}
	}
	/// <summary>
	/// Holds the last completion event of the asynchronous download so that
	/// DownloadAndInstallUpdate can read its error after the progress dialog returns.
	/// </summary>
	private sealed class DownloadCompletionTracker {
		public AsyncCompletedEventArgs CompletedArgs;
		public DownloadCompletionTracker() {
		}
		public void OnDownloadCompleted(object sender, AsyncCompletedEventArgs e) {
			this.CompletedArgs = e;
		}
	}
}
