// Base of the stand-ins for the servers the program calls: an HttpListener on one address under
// 127.0.0.1 that answers one request after the other on a thread of its own and logs each one.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace StandInServers
{
    public abstract class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        /// <param name="address">http://127.0.0.1:port/, ending with '/'.</param>
        /// <param name="dataFolder">Where the server keeps what it serves and what it receives.</param>
        protected StandInServer(string name, string address, string dataFolder)
        {
            Name = name;
            Address = address;
            DataFolder = dataFolder;
            listener.Prefixes.Add(address);
        }

        public string Name { get; private set; }
        public string Address { get; private set; }
        public string DataFolder { get; private set; }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = Name;
            thread.Start();
        }

        private void Run()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return; // stopped
                }
                Log(context.Request.HttpMethod + " " + context.Request.RawUrl);
                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception e)
                {
                    Log("failed: " + e);
                    try
                    {
                        context.Response.StatusCode = 500;
                    }
                    catch (InvalidOperationException)
                    {
                        // the answer has begun
                    }
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        /// <summary>
        /// Path relative to the server's address, without the query.
        /// </summary>
        protected string LocalPath(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            string root = new Uri(Address).AbsolutePath;
            return path.StartsWith(root, StringComparison.Ordinal) ? path.Substring(root.Length) : path;
        }

        /// <summary>
        /// The query, decoded as HttpUtility does (%uXXXX and '+' too).
        /// </summary>
        protected static NameValueCollection Query(HttpListenerRequest request)
        {
            string raw = request.RawUrl;
            int i = raw.IndexOf('?');
            return HttpUtility.ParseQueryString(i < 0 ? string.Empty : raw.Substring(i + 1));
        }

        protected static byte[] ReadBody(HttpListenerRequest request)
        {
            using (var body = new MemoryStream())
            {
                request.InputStream.CopyTo(body);
                return body.ToArray();
            }
        }

        protected static void Answer(HttpListenerResponse response, int status, string contentType, string text)
        {
            Answer(response, status, contentType, Encoding.UTF8.GetBytes(text));
        }

        protected static void Answer(HttpListenerResponse response, int status, string contentType, byte[] data)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Saves data as prefix-N.extension in the folder, N counting up from 1; returns the path.
        /// </summary>
        protected static string SaveNumbered(string folder, string prefix, string extension, byte[] data)
        {
            Directory.CreateDirectory(folder);
            for (int n = 1; ; n++)
            {
                string path = Path.Combine(folder, prefix + "-" + n + extension);
                if (!File.Exists(path))
                {
                    File.WriteAllBytes(path, data);
                    return path;
                }
            }
        }

        protected abstract void Handle(HttpListenerRequest request, HttpListenerResponse response);

        protected void Log(string text)
        {
            Console.WriteLine(Name + ": " + text);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
