// Stand-in for the online effects server that the online effects window (OnlineSystem) downloads
// effect collections from.
//   GET collections/<number> -> the file collections/<number>.xml of the data folder: a
//     DownloadCollectionMessage as ZalraLixOnline.Transfer writes it (TransferObject.ToCode); 404 when
//     there is no such file.
using System.IO;
using System.Net;

namespace StandInServers
{
    public sealed class OnlineEffectsServer : StandInServer
    {
        public OnlineEffectsServer(string address, string dataFolder)
            : base("online effects server", address, dataFolder)
        {
        }

        protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = LocalPath(request);
            int number;
            if (request.HttpMethod != "GET" || !path.StartsWith("collections/") || !int.TryParse(path.Substring("collections/".Length), out number))
            {
                Answer(response, 404, "text/plain", "Ask GET collections/<number>.");
                return;
            }
            string file = Path.Combine(DataFolder, "collections", number + ".xml");
            if (!File.Exists(file))
            {
                Answer(response, 404, "text/plain", "There is no collection " + number + ".");
                return;
            }
            // No charset: the client tells the encoding from a byte order mark, or takes its own.
            Answer(response, 200, "text/xml", File.ReadAllBytes(file));
        }
    }
}
