// Stand-in for the update server (version.sybevo.nl) that UpdateChecker asks. The first segment of
// the path is the answer wanted, so both answers can be had from one server:
//   latest/v1.aspx/CheckForUpdatesRequest?productVersion=V&...  -> version V is the newest: no update.
//   newer/v1.aspx/CheckForUpdatesRequest?productVersion=V&...   -> version 99.0 is out (higher than
//     any the program has; V is the assembly's version, not always the product's), with the
//     address of its package (newer/HotSpring.msi) and an MSI_RSA_Signature64 that this stand-in
//     makes with a key of its own, not the program's, so the program's check of the download refuses
//     it ("signed, but the downloaded file breaks that signature").
//   <mode>/HotSpring.msi -> that package: a few bytes, no installer.
// Answers are the CheckForUpdatesResult XML that UpdateChecker reads.
using System;
using System.Net;
using System.Security.Cryptography;
using System.Security;
using System.Text;

namespace StandInServers
{
    public sealed class UpdateServer : StandInServer
    {
        private static readonly byte[] Package = Encoding.ASCII.GetBytes("Stand-in update package. This is no installer.\n");
        private readonly string packageSignature;

        public UpdateServer(string address, string dataFolder)
            : base("update server", address, dataFolder)
        {
            using (var key = new RSACryptoServiceProvider(1024))
            {
                packageSignature = Convert.ToBase64String(key.SignData(Package, "md5"));
            }
        }

        protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = LocalPath(request);
            int slash = path.IndexOf('/');
            string mode = slash < 0 ? string.Empty : path.Substring(0, slash);
            string rest = slash < 0 ? path : path.Substring(slash + 1);
            if (mode != "latest" && mode != "newer")
            {
                Answer(response, 404, "text/plain", "Ask latest/... or newer/...");
                return;
            }
            if (rest == "HotSpring.msi")
            {
                Answer(response, 200, "application/octet-stream", Package);
                return;
            }
            if (rest != "v1.aspx/CheckForUpdatesRequest")
            {
                Answer(response, 404, "text/plain", "Not found");
                return;
            }

            string asked = Query(request)["productVersion"] ?? string.Empty;
            Version version;
            if (!Version.TryParse(asked, out version))
            {
                Answer(response, 400, "text/plain", "productVersion is no version");
                return;
            }
            var xml = new StringBuilder("<CheckForUpdatesResult>");
            if (mode == "latest")
            {
                xml.Append("<ProductVersion>" + version + "</ProductVersion><DownloadUrl></DownloadUrl>");
            }
            else
            {
                xml.Append("<ProductVersion>99.0</ProductVersion>");
                xml.Append("<DownloadUrl>" + SecurityElement.Escape(Address + mode + "/HotSpring.msi") + "</DownloadUrl>");
                xml.Append("<MSI_RSA_Signature64>" + packageSignature + "</MSI_RSA_Signature64>");
            }
            xml.Append("</CheckForUpdatesResult>");
            Answer(response, 200, "text/xml; charset=utf-8", xml.ToString());
        }
    }
}
