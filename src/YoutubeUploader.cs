/*
 * Uploads a local video file to YouTube from the desktop UI. UploadVideo calls TryUpload, which
 * asks for a title and description in a form and then calls UploadToYoutube. UploadToYoutube first
 * gets an access token through an embedded browser and a token request. It then streams a two-part
 * multipart body, with the metadata first and the file second, through PostMultipart on a worker
 * thread, while a modal progress dialog polls a shared byte counter. On success the returned video
 * id becomes a URL that is shown in a result form; on failure TryUpload reports the error and
 * offers to retry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Text;
using System.IO;
using System.Threading;
using System.Linq.Bridge;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;
using ZalraLix.UI.GenericUI;
using ZalraLix.Videoexport;

sealed class YoutubeUploader
{
    /// <summary>
    /// The result form opens only when TryUpload returns true; if the user cancels or the upload
    /// fails, the method returns without showing anything further.
    /// </summary>
    public static void UploadVideo(string filePath)
    {
        try
        {
            string url;
            if (TryUpload(filePath, out url))
                ShowResult(url);
        }
        catch (WebException ex)
        {
            new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
            throw;
        }
    }

    /// <summary>
    /// Cuts out the text between the first startTag and the next endTag after it, using plain
    /// substring search with no XML parsing. Example: xml "&lt;a&gt;42&lt;/a&gt;" with tags
    /// "&lt;a&gt;" and "&lt;/a&gt;" gives iStart 0+3=3 and iEnd 5, so the result is Substring(3,2),
    /// "42". A missing start tag gives an empty string; a missing end tag gives everything after
    /// the start tag.
    /// </summary>
    static string ExtractXMLValue(string xml, string startTag, string endTag)
    {
        int iStart = xml.IndexOf(startTag);

        if (iStart == -1)
            return string.Empty; // NOT FOUND

        iStart += startTag.Length;
        int iEnd = xml.IndexOf(endTag, iStart);

        if (iEnd == -1)
            return xml.Substring(iStart);

        return xml.Substring(iStart, iEnd - iStart);
    }

    /// <summary>
    /// Computes Content-Length before opening the request, so the body can be streamed without
    /// being held in memory. Form fields are pre-encoded into one buffer, and each part's header is
    /// pre-encoded and counted together with the part's declared length. The body is then written
    /// in that same order. progress receives the running total of content bytes sent across all
    /// parts, not counting headers. Returns the raw response bytes.
    /// </summary>
    public static byte[] PostMultipart(string url, IEnumerable<MultipartPart> files, NameValueCollection values, Action<int> progress)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        // With write buffering off, HttpWebRequest needs ContentLength set before
        // GetRequestStream, so the total must be exact.
        request.AllowWriteStreamBuffering = false;
        request.Method = ResourceStrings.DecodeString(-412287065);
        // The tick-based suffix makes the boundary differ from one request to the next.
        string boundary = ResourceStrings.DecodeString(-412223487) + DateTime.Now.Ticks.ToString(ResourceStrings.DecodeString(-412297504), NumberFormatInfo.InvariantInfo);
        request.ContentType = ResourceStrings.DecodeString(-412223425) + boundary;
        // From here on, boundary holds the prefixed delimiter written before each part; the
        // Content-Type header above took the bare value.
        boundary = ResourceStrings.DecodeString(-412223272) + boundary;
        long length = 0;

        MemoryStream fieldData = new MemoryStream();
        foreach (string key in values.Keys)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(boundary + Environment.NewLine);
            fieldData.Write(buffer, 0, buffer.Length);
            buffer = Encoding.ASCII.GetBytes(string.Format(ResourceStrings.DecodeString(-412223279), key, Environment.NewLine));
            fieldData.Write(buffer, 0, buffer.Length);
            buffer = Encoding.UTF8.GetBytes(values[key] + Environment.NewLine);
            fieldData.Write(buffer, 0, buffer.Length);
        }
        length += fieldData.Length;

        Dictionary<MultipartPart, MemoryStream> headers = new Dictionary<MultipartPart, MemoryStream>();
        byte[] newLine = Encoding.ASCII.GetBytes(Environment.NewLine);
        // The footer adds the same string used as the boundary prefix to the delimiter, which
        // closes the body.
        byte[] footer = Encoding.ASCII.GetBytes(boundary + ResourceStrings.DecodeString(-412223272));
        // Headers are built here only to measure them. They are kept per part in a dictionary
        // keyed by the part object, so the send loop writes exactly the bytes counted here.
        foreach (MultipartPart file in files)
        {
            MemoryStream header = new MemoryStream();
            byte[] buffer = Encoding.ASCII.GetBytes(boundary + Environment.NewLine);
            header.Write(buffer, 0, buffer.Length);
            buffer = Encoding.UTF8.GetBytes(string.Format(ResourceStrings.DecodeString(-412223336), file.GetFieldName(), file.GetFileName(), Environment.NewLine));
            header.Write(buffer, 0, buffer.Length);
            buffer = Encoding.ASCII.GetBytes(string.Format(ResourceStrings.DecodeString(-412222636), file.GetContentType(), Environment.NewLine));
            header.Write(buffer, 0, buffer.Length);
            headers[file] = header;
            length += header.Length;
            // The declared GetLength must equal the number of bytes the content stream will yield
            // from its current position, because ContentLength is fixed from it.
            length += file.GetLength();
            length += newLine.Length;
        }
        length += footer.Length;

        // Both timeouts are raised to twenty times the request's current values, to allow for long
        // uploads.
        request.Timeout *= 20;
        request.ReadWriteTimeout *= 20;
        request.ContentLength = length;

        int sent = 0;
        // The write order must match the length calculation: the field block, then for each part
        // its header, content and line break, and finally the footer.
        using (Stream stream = request.GetRequestStream())
        {
            fieldData.WriteTo(stream);
            foreach (MultipartPart file in files)
            {
                byte[] header = headers[file].ToArray();
                stream.Write(header, 0, header.Length);
                // A 256 KiB buffer is allocated for each part; progress is reported after every
                // chunk with the cumulative count.
                byte[] buffer = new byte[262144];
                int read;
                while ((read = file.GetContent().Read(buffer, 0, buffer.Length)) != 0)
                {
                    stream.Write(buffer, 0, read);
                    sent += read;
                    progress(sent);
                }
                stream.Write(newLine, 0, newLine.Length);
            }
            stream.Write(footer, 0, footer.Length);
        }

        // The whole response is copied into memory and returned as bytes.
        using (WebResponse response = request.GetResponse())
        using (Stream responseStream = response.GetResponseStream())
        using (MemoryStream result = new MemoryStream())
        {
            responseStream.CopyTo(result);
            return result.ToArray();
        }
    }

    /// <summary>
    /// Wraps text in a MemoryStream rewound to position 0 so it can be read as upload content. The
    /// writer is flushed and left undisposed, because disposing a StreamWriter closes its
    /// underlying stream.
    /// </summary>
    public static Stream ToStream(string text)
    {
        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        writer.Write(text);
        writer.Flush();
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// The text as it stands inside a JSON string; the body's template holds the quotes.
    /// </summary>
    private static string EscapeJson(string text)
    {
        // The encoder returns a quoted JSON string, and dropping its first and last characters
        // leaves only the escaped content; null is treated as empty. Example: ab"c encodes to
        // "ab\"c", so the method returns ab\"c.
        string quoted = SimpleJSON.JSONEncoder.Encode(text ?? string.Empty);
        return quoted.Substring(1, quoted.Length - 2);
    }

    /// <summary>
    /// Gets a token in two steps. First, a browser form opens the authorization page and a timer
    /// polls its HTML until a code appears between two marker strings. Then the code and fixed form
    /// values are posted to the token endpoint, and the token is cut from the reply. Returns false
    /// only if no code was captured; a reply without a token still returns true with an empty
    /// token.
    /// </summary>
    private static bool Authorize(out string accessToken)
    {
        string authUrl = GlobalSettings.ServerAddress(GlobalSettings.YoutubeServer, "auth", ResourceStrings.DecodeString(-412222602).MyFormat(ResourceStrings.DecodeString(-412222564)) + ResourceStrings.DecodeString(-412222868));
        accessToken = string.Empty;
        string code = string.Empty;

        using (BrowserForm browser = new BrowserForm(ResourceStrings.DecodeString(-412222862), authUrl))
        {
            // Once both markers are in the page, the handler closes the form, which ends the
            // ShowDialog call below. If the user closes the window first, code stays empty.
            browser.timer1.Tick += (sender, args) =>
            {
                string html = browser.webBrowser1.DocumentText;
                string startTag = ResourceStrings.DecodeString(-412223041);
                string endTag = ResourceStrings.DecodeString(-412231201);
                if (html.Contains(startTag) && html.Contains(endTag))
                {
                    code = ExtractXMLValue(html, startTag, endTag);
                    browser.Close();
                }
            };
            browser.ShowDialog();
        }

        // An empty code means the window closed before the markers appeared, or that the text
        // between them was empty.
        if (code == string.Empty)
        {
            Dialogs.ShowMessage(L.Loc(ResourceStrings.DecodeString(-412222947)), null);
            return false;
        }

        using (WebClient client = new WebClient())
        {
            NameValueCollection values = new NameValueCollection();
            values.Add(ResourceStrings.DecodeString(-412222738), code);
            values.Add(ResourceStrings.DecodeString(-412222747), ResourceStrings.DecodeString(-412222564));
            values.Add(ResourceStrings.DecodeString(-412222731), ResourceStrings.DecodeString(-412222847));
            values.Add(ResourceStrings.DecodeString(-412222816), ResourceStrings.DecodeString(-412252849));
            values.Add(ResourceStrings.DecodeString(-412252817), ResourceStrings.DecodeString(-412252804));
            string response = Encoding.UTF8.GetString(client.UploadValues(GlobalSettings.ServerAddress(GlobalSettings.YoutubeServer, "token", ResourceStrings.DecodeString(-412222943)), values));
            accessToken = ExtractXMLValue(response, ResourceStrings.DecodeString(-412252923), ResourceStrings.DecodeString(-412316290));
        }
        return true;
    }

    /// <summary>
    /// Returns false if authorization fails or if the user closes the progress dialog before the
    /// worker ends. Any exception caught by the worker is rethrown on this thread. Otherwise
    /// videoId is cut from the response, and is empty if its markers are missing.
    /// </summary>
    public static bool UploadToYoutube(string filePath, string title, string description, out string videoId)
    {
        videoId = string.Empty;
        string authCode;
        if (!Authorize(out authCode))
            return false;

        using (WebClient client = new WebClient())
        {
            client.Headers.Add(ResourceStrings.DecodeString(-412252886), ResourceStrings.DecodeString(-412252874).MyFormat(authCode));
            client.Headers.Add(ResourceStrings.DecodeString(-412252729), ResourceStrings.DecodeString(-412252718));

            // Tags come from one delimited string with empty entries dropped; each tag is wrapped
            // in double quotes and the list is rejoined with the same delimiter.
            string[] tags = ResourceStrings.DecodeString(-412252700).Split(new string[] { ResourceStrings.DecodeString(-412288749) }, StringSplitOptions.RemoveEmptyEntries);
            string tagList = tags.Select(tag => "\"" + tag + "\"").ToStringList(ResourceStrings.DecodeString(-412288749));
            // The tag list goes between two template halves, and MyFormat then fills in the
            // escaped title and description.
            string body = ResourceStrings.DecodeString(-412253092) + tagList + ResourceStrings.DecodeString(-412252974);
            body = body.MyFormat(EscapeJson(title), EscapeJson(description));

            using (FileStream video = File.OpenRead(filePath))
            {
                long totalBytes = new FileInfo(filePath).Length;
                // A zero-length file counts as one byte, so the progress ratio never divides by
                // zero.
                if (totalBytes == 0)
                    totalBytes = 1;

                // syncLock guards bytesSent, which the worker writes through the progress callback
                // and the dialog timer reads. error and response are read only after the worker
                // has stopped.
                object syncLock = new object();
                int bytesSent = 0;
                Exception error = null;
                string response = null;

                // ThreadAbortException is swallowed because an abort below is how a cancelled
                // upload ends.
                Thread worker = new Thread(() =>
                {
                    try
                    {
                        MultipartPart metadata = new MultipartPart();
                        metadata.SetFileName(ResourceStrings.DecodeString(-412223200));
                        metadata.SetContentType(ResourceStrings.DecodeString(-412223184));
                        metadata.SetContent(ToStream(body));
                        metadata.SetFieldName(string.Empty);
                        // The length is taken from the stream, whose UTF-8 byte count can exceed
                        // the body's character count.
                        metadata.SetLength(metadata.GetContent().Length);

                        string url = GlobalSettings.ServerAddress(GlobalSettings.YoutubeServer, "upload?access_token=", ResourceStrings.DecodeString(-412223013)) + authCode;

                        MultipartPart file = new MultipartPart();
                        file.SetFileName(Path.GetFileName(filePath));
                        file.SetFieldName(string.Empty);
                        // The part reads from the FileStream opened above, which the outer using
                        // block owns.
                        file.SetContent(video);
                        // No SetContentType call is made, so this part keeps the content type set
                        // by the constructor.
                        file.SetLength(new FileInfo(filePath).Length);

                        // No plain form fields are sent: the body holds only the two parts, with
                        // the metadata first.
                        byte[] result = PostMultipart(url, new MultipartPart[] { metadata, file }, new NameValueCollection(), sent =>
                        {
                            lock (syncLock)
                            {
                                bytesSent = sent;
                            }
                        });
                        response = Encoding.UTF8.GetString(result);
                    }
                    catch (ThreadAbortException)
                    {
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                });
                worker.Start();

                using (LoadingBAr progressDialog = new LoadingBAr(L.Loc(ResourceStrings.DecodeString(-412222023))))
                {
                    progressDialog.AllowUserClose = true;
                    // Each tick updates the bar and closes the dialog once the worker has ended,
                    // whether it succeeded or failed.
                    progressDialog.userTimer.Tick += (sender, args) =>
                    {
                        lock (syncLock)
                        {
                            progressDialog.SetProgress((float)bytesSent / (float)totalBytes);
                            if (!worker.IsAlive)
                                progressDialog.CloseInvoke();
                        }
                    };
                    progressDialog.ShowDialog();
                }

                // If the worker is still alive, the dialog was closed mid-upload: the thread is
                // aborted and the upload is treated as cancelled.
                if (worker.IsAlive)
                {
                    worker.Abort();
                    return false;
                }
                // Rethrowing here lets TryUpload's handlers report failures that happened on the
                // worker thread.
                if (error != null)
                    throw error;
                if (ExtensionMethodsShared.IsNullOrEmpty(response))
                    throw new InvalidOperationException(ResourceStrings.DecodeString(-412252323));

                videoId = ExtractXMLValue(response, ResourceStrings.DecodeString(-412252297), ResourceStrings.DecodeString(-412252407));
            }
        }
        return true;
    }

    /// <summary>
    /// If the form is cancelled, or UploadToYoutube returns false without throwing, the method
    /// returns false with no message. A WebException, IOException or any other exception is
    /// reported according to its type, and the user is asked whether to retry. Yes calls TryUpload
    /// again from the start, form included; No shows a final message built with the file path.
    /// </summary>
    private static bool TryUpload(string filePath, out string url)
    {
        url = string.Empty;
        bool failed = false;
        try
        {
            using (YoutubeForm form = new YoutubeForm())
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return false;

                string videoId;
                if (UploadToYoutube(filePath, form.Title, form.Description, out videoId))
                {
                    url = ResourceStrings.DecodeString(-412252386) + videoId;
                    return true;
                }
            }
        }
        catch (WebException ex)
        {
            WebErrorReporter.ShowWebError(ex);
            failed = true;
        }
        catch (IOException ex)
        {
            // IOException gets extra localized text appended to the general error text; it is
            // caught before the catch-all below.
            Dialogs.ShowError(L.Loc(ResourceStrings.DecodeString(-412222218)) + ResourceStrings.DecodeString(-412301973) + L.Loc(ResourceStrings.DecodeString(-412223681)), ex, null);
            failed = true;
        }
        catch (Exception ex)
        {
            Dialogs.ShowError(L.Loc(ResourceStrings.DecodeString(-412222218)), ex, null);
            failed = true;
        }

        if (failed)
        {
            if (MessageBox.Show(L.Loc(ResourceStrings.DecodeString(-412224836)), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                return TryUpload(filePath, out url);

            MessageBox.Show(L.Loc(ResourceStrings.DecodeString(-412222306)).MyFormat(filePath));
        }
        return false;
    }

    internal static void ShowResult(string url)
    {
        using (ResultForm form = new ResultForm(url))
        {
            form.ShowDialog();
        }
    }

    /// <summary>
    /// Holds one part of a multipart body. PostMultipart reads the field name, file name and
    /// content type to build the part header, the stream for the content, and the declared length
    /// for ContentLength.
    /// </summary>
    public sealed class MultipartPart
    {
        private string fieldName;
        private string fileName;
        private string contentType;
        private Stream content;
        private long length;

        public MultipartPart()
        {
            // This default content type applies unless SetContentType replaces it, as it does for
            // the metadata part.
            SetContentType(ResourceStrings.DecodeString(-412223362));
        }

        public string GetFieldName()
        {
            return fieldName;
        }
        public void SetFieldName(string value)
        {
            fieldName = value;
        }
        public string GetFileName()
        {
            return fileName;
        }
        public void SetFileName(string value)
        {
            fileName = value;
        }
        public string GetContentType()
        {
            return contentType;
        }
        public void SetContentType(string value)
        {
            contentType = value;
        }
        public Stream GetContent()
        {
            return content;
        }
        public void SetContent(Stream value)
        {
            content = value;
        }
        public long GetLength()
        {
            return length;
        }
        public void SetLength(long value)
        {
            length = value;
        }
    }
}
