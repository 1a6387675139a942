// Stand-in for Facebook's sign-in dialog and its Graph API v2.1, which FBUploader calls. It must sit
// at the root of its address: the uploader checks the path of the page the sign-in ends on.
//   GET dialog/oauth/?...&redirect_uri=<r> -> sends the browser on to <r> with a new access token in
//     the fragment: #expires_in=...&access_token=....
//   GET dev/client_token.html -> the page the sign-in ends on.
//   GET v2.1/<app>/videos?access_token=<t>&upload_phase=start -> {"video_id":..,"upload_session_id":..}
//   POST v2.1/<app>/videos?upload_phase=transfer&upload_session_id=<s>&title=..&description=..
//     &access_token=<t> -> the file of the multipart form (WebClient.UploadFile) is saved as
//     uploads/facebook-N.<extension> in the data folder, its title and description beside it in
//     uploads/facebook-N.txt.
// 401 for an unknown token, 400 for an unknown upload session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace StandInServers
{
    public sealed class FacebookServer : StandInServer
    {
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly HashSet<string> sessions = new HashSet<string>();
        private int lastId;

        public FacebookServer(string address, string dataFolder)
            : base("facebook server", address, dataFolder)
        {
        }

        protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = LocalPath(request);
            var query = Query(request);
            if (path == "dialog/oauth/" || path == "dialog/oauth")
            {
                string redirect = query["redirect_uri"];
                if (string.IsNullOrEmpty(redirect))
                {
                    Answer(response, 400, "text/plain", "redirect_uri is missing");
                    return;
                }
                // Any client_id is ignored, and a token is issued at once with no sign-in page,
                // unlike Facebook, which shows one.
                string token = Guid.NewGuid().ToString("N");
                tokens.Add(token);
                // This token never expires here, whatever expires_in says.
                response.Redirect(redirect + "#expires_in=3600&access_token=" + token);
                return;
            }
            if (path == "dev/client_token.html")
            {
                Answer(response, 200, "text/html; charset=utf-8", "<html><body><p>Signed in.</p></body></html>");
                return;
            }
            if (!path.StartsWith("v2.1/") || !path.EndsWith("/videos"))
            {
                Answer(response, 404, "text/plain", "Not found");
                return;
            }
            if (query["access_token"] == null || !tokens.Contains(query["access_token"]))
            {
                Answer(response, 401, "application/json", "{\"error\":{\"message\":\"Invalid OAuth access token.\"}}");
                return;
            }
            string phase = query["upload_phase"];
            if (phase == "start")
            {
                string videoId = (++lastId).ToString();
                string session = Guid.NewGuid().ToString("N");
                sessions.Add(session);
                Answer(response, 200, "application/json", "{\"video_id\":\"" + videoId + "\",\"start_offset\":\"0\",\"end_offset\":\"0\",\"upload_session_id\":\"" + session + "\"}");
            }
            else if (phase == "transfer" && request.HttpMethod == "POST")
            {
                // One transfer takes the whole file and ends the session; upload_phase=finish gets
                // 400 here, unlike the Graph API, where finish completes the upload.
                if (query["upload_session_id"] == null || !sessions.Remove(query["upload_session_id"]))
                {
                    Answer(response, 400, "application/json", "{\"error\":{\"message\":\"Unknown upload session.\"}}");
                    return;
                }
                string fileName;
                byte[] file = ReadMultipartFile(request, out fileName);
                if (file == null)
                {
                    Answer(response, 400, "application/json", "{\"error\":{\"message\":\"No file.\"}}");
                    return;
                }
                string saved = SaveNumbered(Path.Combine(DataFolder, "uploads"), "facebook", Path.GetExtension(fileName), file);
                File.WriteAllText(Path.ChangeExtension(saved, ".txt"), "Title: " + query["title"] + Environment.NewLine + "Description: " + query["description"] + Environment.NewLine, Encoding.UTF8);
                Log("video '" + query["title"] + "' of " + file.Length + " bytes saved as " + saved);
                Answer(response, 200, "application/json", "{\"start_offset\":\"" + file.Length + "\",\"end_offset\":\"" + file.Length + "\"}");
            }
            else
            {
                Answer(response, 400, "application/json", "{\"error\":{\"message\":\"Unknown upload phase.\"}}");
            }
        }

        /// <summary>
        /// The first part of a multipart/form-data body and its file name; null when the body is
        /// none.
        /// </summary>
        private static byte[] ReadMultipartFile(HttpListenerRequest request, out string fileName)
        {
            fileName = string.Empty;
            string contentType = request.ContentType ?? string.Empty;
            int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (!contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) || b < 0)
            {
                return null;
            }
            byte[] body = ReadBody(request);
            byte[] boundary = Encoding.ASCII.GetBytes("\r\n--" + contentType.Substring(b + "boundary=".Length).Trim('"'));
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int headersEnd = IndexOf(body, headerEnd, 0);
            if (headersEnd < 0)
            {
                return null;
            }
            string headers = Encoding.UTF8.GetString(body, 0, headersEnd);
            int f = headers.IndexOf("filename=\"", StringComparison.OrdinalIgnoreCase);
            if (f >= 0)
            {
                int start = f + "filename=\"".Length;
                int end = headers.IndexOf('"', start);
                fileName = end < 0 ? string.Empty : headers.Substring(start, end - start);
            }
            int dataStart = headersEnd + headerEnd.Length;
            int dataEnd = IndexOf(body, boundary, dataStart);
            if (dataEnd < 0)
            {
                return null;
            }
            var data = new byte[dataEnd - dataStart];
            Array.Copy(body, dataStart, data, 0, data.Length);
            return data;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
