// Stand-in for Google's sign-in and YouTube's upload, which YoutubeUploader calls (their addresses
// are hidden strings):
//   GET auth -> the sign-in page, already signed in: it shows a new sign-in code between the two
//     marks the uploader looks for in the page text (BrowserForm's page).
//   POST token -> trades a code given out here (any field of the form may carry it) for an access
//     token, between the uploader's marks; 400 for an unknown code.
//   any method, upload?access_token=<token> -> takes the video: the body as sent (metadata and file,
//     multipart) is saved as uploads/youtube-N.bin in the data folder; answers a video id between the
//     uploader's marks; 401 for an unknown token.
// The marks are hidden strings, which this build shows as their ids' digits: those digits are what
// the uploader looks for, so they are what is answered here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace StandInServers
{
    public sealed class YoutubeServer : StandInServer
    {
        private readonly HashSet<string> codes = new HashSet<string>();
        private readonly HashSet<string> tokens = new HashSet<string>();

        public YoutubeServer(string address, string dataFolder)
            : base("youtube server", address, dataFolder)
        {
        }

        protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = LocalPath(request);
            if (path == "auth")
            {
                string code = NewSecret();
                codes.Add(code);
                Answer(response, 200, "text/html; charset=utf-8",
                    "<html><head><title>Stand-in sign-in</title></head><body><p>Signed in.</p><p>-412223041" + code + "-412231201</p></body></html>");
            }
            else if (path == "token")
            {
                var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(ReadBody(request)));
                string code = form.AllKeys.Select(k => form[k]).FirstOrDefault(v => v != null && codes.Contains(v));
                if (code == null)
                {
                    Answer(response, 400, "text/plain", "invalid_grant");
                    return;
                }
                codes.Remove(code);
                string token = NewSecret();
                tokens.Add(token);
                Answer(response, 200, "text/plain", "-412252923" + token + "-412316290");
            }
            else if (path == "upload")
            {
                string token = Query(request)["access_token"];
                if (token == null || !tokens.Contains(token))
                {
                    Answer(response, 401, "text/plain", "invalid_token");
                    return;
                }
                byte[] body = ReadBody(request);
                string saved = SaveNumbered(Path.Combine(DataFolder, "uploads"), "youtube", ".bin", body);
                string videoId = Path.GetFileNameWithoutExtension(saved);
                Log("video of " + body.Length + " bytes (with its metadata) saved as " + saved);
                Answer(response, 200, "text/plain", "-412252297" + videoId + "-412252407");
            }
            else
            {
                Answer(response, 404, "text/plain", "Not found");
            }
        }

        private static string NewSecret()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
