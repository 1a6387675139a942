/*
 * Uploads a video file to Facebook in three stages, each of which must finish before the next
 * starts. DoIt first shows an options popup bound to a Settings object. UploadVideo then opens a
 * BrowserForm on the OAuth login page, and AuthContext watches it until the browser reaches the
 * token page, copies access_token from the URL fragment into the shared UploadState and closes the
 * form. With the token set, UploadVideo opens an upload session, reads its upload_session_id, and
 * uploads the file asynchronously while a modal progress dialog runs. UploadContext records any
 * error from the completion event, and UploadVideo rethrows it so that DoIt's catch blocks can
 * report it.
 */
using System;
using System.Web;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Net;
using System.IO;
using SimpleJSON;
using ZalraLix.UI;
using ZalraLix.UI.Export;

namespace ZalraLix.Videoexport
{
    /// <summary>
    /// Functions to upload a video to facebook
    /// </summary>
    public static class FBUploader
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "I call ReportError.")]
        public static void DoIt(string videoFilename, string defaultVideoTitle)
        {
            var settings = new Settings();
            settings.VideoTitle = defaultVideoTitle;
            settings.Description = "";
            // The popup is disposed when this block ends, but settings keeps the edited values, so
            // the upload can run after the block.
            using (var sR = new AnythingEditorPopup())
            {
                sR.Text = "Export to Facebook Options";
                sR.ChangeBindingTo(settings,"",null);
                if (sR.ShowDialog() != DialogResult.OK)
                {
                    // Any result other than OK, including closing the popup, ends here without
                    // uploading.
                    return;
                }
            }
            try
            {
                    // The boolean result is ignored, so a missing token or a cancelled upload ends
                    // silently.
                    UploadVideo(settings.VideoTitle, settings.Description, videoFilename);
            }
            catch (IOException)
            {
                WebErrorReporter.ShowGenericError();
            }
            catch (WebException wb) {
                WebErrorReporter.ShowWebError(wb);
            }
            catch (Exception e)
            {
                Dialogs.ReportErrorNT("Error exporting to Facebook.", e, null);
            }
        }



        // https://developers.facebook.com/docs/facebook-login/confirm-permissions/
        // https://developers.facebook.com/docs/apps/review/login/
        // https://developers.facebook.com/docs/facebook-login/access-tokens/expiration-and-extension/
        static bool UploadVideo(string title, string description, string path)
        {

            const string APP_ID = "YOUR_FACEBOOK_APP_ID";
            const string API_VERSION = "v2.1";
            // Combines the address from ServerAddress, which receives the Graph host as its last
            // argument, with the API version and a trailing slash. The videos endpoint below is
            // this base plus APP_ID plus "/videos".
            string API_PATH = GlobalSettings.ServerAddress(GlobalSettings.FacebookServer, string.Empty, "https://graph.facebook.com/") + API_VERSION + "/";
            const string URL_TO_GRAB = "https://www.facebook.com/dialog/oauth/?permission_scopes=publish_actions&response_type=token&display=popup&client_id={APP_ID}&redirect_uri=http%3A%2F%2Fauth.example%2Fdev%2Fclient_token.html";
            // Fills the {APP_ID} marker in the login template with the app id.
            string loginUrl = URL_TO_GRAB.Replace("{APP_ID}", APP_ID);
            // A set FacebookServer address stands for the sign-in page and its redirect as well.
            if (!string.IsNullOrEmpty(GlobalSettings.FacebookServer))
                loginUrl = loginUrl.Replace("https://www.facebook.com/", GlobalSettings.FacebookServer).Replace("http%3A%2F%2Fauth.example%2F", Uri.EscapeDataString(GlobalSettings.FacebookServer));

            // Shared between AuthContext, which writes the token, and this method, which reads it
            // after the dialog closes. An empty string means no login took place.
            var state = new UploadState();
            state.AccessToken = string.Empty;

            var auth = new AuthContext();
            auth.State = state;
            // Stored in auth so that the DocumentCompleted handler can read the browser's current
            // URL and close this dialog.
            auth.Form = new BrowserForm("Please login to Facebook", loginUrl);

            using (var frm = auth.Form)
            {
                frm.webBrowser1.DocumentCompleted += auth.OnDocumentCompleted;
                frm.webBrowser1.Navigating += frm_FormClosing;

                // Blocks until the form closes. AccessToken is non-empty only if the handler
                // closed the form after finding a token, not if the user closed it.
                frm.ShowDialog();
                if (state.AccessToken == string.Empty)
                {
                    return false;
                }

                using (var wc = new HttpTransfer())
                {
                    var upload = new UploadContext();
                    upload.Auth = auth;
                    upload.State = state;

                    string videosUrl = API_PATH + APP_ID + "/videos";
                    // The start phase is a plain GET that returns JSON. Its upload_session_id is
                    // required by the transfer request built next.
                    string uploadSessionStart = wc.DownloadString(videosUrl + "?access_token=" + state.AccessToken + "&upload_phase=start");
                    JObject parsedUploadStart = SimpleJSON.JSONDecoder.Decode(uploadSessionStart);
                    string uploadSessionId = (string)parsedUploadStart["upload_session_id"];

                    // Title and description are encoded with UrlEncodeUnicode. The start offset is
                    // fixed at 0, and the whole file is sent by the single UploadFileAsync call
                    // below.
                    var urlParts = new string[] {
                        videosUrl + "?upload_phase=transfer&start_offset=0&upload_session_id=",
                        uploadSessionId,
                        "&title=",
                        HttpUtility.UrlEncodeUnicode(title),
                        "&description=",
                        HttpUtility.UrlEncodeUnicode(description),
                        "&access_token=",
                        state.AccessToken
                    };
                    string uploadUrl = String.Concat(urlParts);
                    // Cleared before the upload starts, so a non-null value afterwards can only
                    // come from OnUploadFileCompleted.
                    upload.Error = null;

                    using (var progress = new ProgressDialog(wc, L.Loc("Uploading video to Facebook"), ProgressDialog.TransferKind.UploadFile))
                    {
                        // Subscribed before UploadFileAsync starts, so the completion event cannot
                        // fire unobserved.
                        wc.UploadFileCompleted += upload.OnUploadFileCompleted;
                        wc.UploadFileAsync(new Uri(uploadUrl), path);
                        // RunModal blocks while the asynchronous upload runs. Cancelled is checked
                        // before Error, so a cancelled run returns false even if an error was
                        // recorded.
                        progress.RunModal();
                        if (progress.Cancelled)
                        {
                            return false;
                        }
                        if (upload.Error != null)
                        {
                            // Rethrowing routes the failure to DoIt: a WebException goes to
                            // ShowWebError, an IOException to the generic message, and anything
                            // else to ReportErrorNT.
                            throw upload.Error;
                        }
                        MessageBox.Show(L.Loc("Upload was successful!"), "Export to Facebook", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return true;
                    }
                }
            }

        }

        static void frm_FormClosing(object sender, WebBrowserNavigatingEventArgs e)
        {
        }

        /// <summary>
        /// A single mutable holder for the access token, shared by the login handler and
        /// UploadVideo.
        /// </summary>
        private sealed class UploadState
        {
            public string AccessToken;
        }

        /// <summary>
        /// Carries the error from the upload completion event back to UploadVideo, which rethrows
        /// it after the modal dialog returns.
        /// </summary>
        private sealed class UploadContext
        {
            public AuthContext Auth;
            public UploadState State;
            public Exception Error;

            public void OnUploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
            {
                // Only a non-null error is stored, so a successful completion leaves Error at the
                // null set before the upload.
                if (e.Error != null)
                {
                    Error = e.Error;
                }
            }
        }

        private sealed class AuthContext
        {
            public UploadState State;
            public BrowserForm Form;

            public void OnDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
            {
                //Occurs when web browser finish loading
                if (e.Url.AbsolutePath != ((WebBrowser)sender).Url.AbsolutePath)
                {
                    //Not yet finish
                    return;
                }
                BrowserForm al = Form;

                var url = al.webBrowser1.Url;
                // Acts only when the browser lands on /dev/client_token.html on a host that ends
                // with the host from ServerAddress. Earlier pages of the login flow pass through
                // untouched.
                if (url.Host.EndsWith(new Uri(GlobalSettings.ServerAddress(GlobalSettings.FacebookServer, string.Empty, "http://auth.example/")).Host) && url.LocalPath == "/dev/client_token.html")
                {
                    // The token arrives in the URL fragment, and the leading '#' is trimmed so
                    // that, for example, "#access_token=abc&expires_in=5" parses into the keys
                    // access_token and expires_in.
                    NameValueCollection qscoll = HttpUtility.ParseQueryString(url.Fragment.TrimStart('#'));
                    const string stComp = "access_token";
                    // Without an access_token key the whole URL is reported and the dialog stays
                    // open.
                    if (!System.Linq.Enumerable.Contains(qscoll.AllKeys, stComp))
                    {
                        Dialogs.ReportError("Weird fragment: " + url.ToString(), null);
                        return;
                    }
                    // The token must be stored before Close, because Close makes ShowDialog return
                    // and UploadVideo then reads AccessToken straight away.
                    State.AccessToken = qscoll[stComp];
                    al.Close();
                }
            }
        }

        /// <summary>
        /// Edited through the options popup. The attributes give the editor its labels and rules:
        /// neither field may be empty, and the description is multi-line.
        /// </summary>
        public class Settings
        {
            string videotitle;
            string desc;

            public Settings()
            {
            }
            [ZalraLix.UI.TextboxAttribute(AllowEmpty = false)]
            [ZalraLix.UI.LdAttribute("Video Title")]
            public string VideoTitle
            {
                get { return videotitle; }
                set { videotitle = value; }
            }

            [ZalraLix.UI.LdAttribute("Video Description")]
            [ZalraLix.UI.TextboxAttribute(MultiLine = true, AllowEmpty = false)]
            public string Description
            {
                get { return desc; }
                set { desc = value; }
            }

        }
    }
}
