// Stand-in for the online effects server that the online effects window (OnlineSystem) downloads
// effect collections from and uploads them to.
//   GET collections/<number> -> the file collections/<number>.xml of the data folder: a
//     DownloadCollectionMessage as ZalraLixOnline.Transfer writes it (TransferObject.ToCode); 404 when
//     there is no such file.
//   POST collections with an UploadCollectionMessage -> the collection is kept as the next number's
//     file, as the DownloadCollectionMessage of the collection with that number as its ID; the
//     answer is the number.
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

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
            if (request.HttpMethod == "POST" && path == "collections")
            {
                Receive(request, response);
                return;
            }
            int number;
            if (request.HttpMethod != "GET" || !path.StartsWith("collections/") || !int.TryParse(path.Substring("collections/".Length), out number))
            {
                Answer(response, 404, "text/plain", "Ask GET collections/<number> or POST collections.");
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

        private void Receive(HttpListenerRequest request, HttpListenerResponse response)
        {
            var upload = new XmlDocument();
            upload.LoadXml(Encoding.UTF8.GetString(ReadBody(request)).TrimStart('\uFEFF'));
            XmlElement collection = upload.DocumentElement["Collection"];
            if (upload.DocumentElement.Name != "UploadCollectionMessage" || collection == null || collection["Details"] == null)
            {
                Answer(response, 400, "text/plain", "Send an UploadCollectionMessage with a collection.");
                return;
            }
            string folder = Path.Combine(DataFolder, "collections");
            Directory.CreateDirectory(folder);
            int taken, number = 1 + Directory.GetFiles(folder, "*.xml")
                .Select(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out taken) ? taken : 0).DefaultIfEmpty(0).Max();

            var download = new XmlDocument();
            XmlElement root = download.CreateElement("DownloadCollectionMessage");
            foreach (XmlAttribute attribute in upload.DocumentElement.Attributes)
            {
                root.SetAttribute(attribute.Name, attribute.Value);
            }
            XmlElement kept = (XmlElement)root.AppendChild(download.ImportNode(collection, true));
            XmlElement details = kept["Details"];
            XmlElement id = details["ID"] ?? (XmlElement)details.AppendChild(download.CreateElement("ID"));
            id.InnerText = number.ToString();
            download.AppendChild(root);
            using (var writer = XmlWriter.Create(Path.Combine(folder, number + ".xml"), new XmlWriterSettings { Encoding = new UTF8Encoding(true), Indent = true }))
            {
                download.Save(writer);
            }
            Log("collection " + number + " kept: " + details["Name"].InnerText + " by " + details["Uploader"].InnerText + ", " + kept["Effects"].ChildNodes.Count + " effects");
            Answer(response, 200, "text/plain", number.ToString());
        }
    }
}
