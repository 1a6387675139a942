// Stand-in for the error report server that ErrorReporter posts to (its address is a hidden string).
// Any method and path: the body is a form (application/x-www-form-urlencoded) whose one field holds
// the report's XML; it is saved as reports/report-N.xml in the data folder.
// The answer: ErrorReporter compares it with a hidden string, which this build shows as its id's
// digits, so those digits are answered. (The comparison only feeds a debug step.)
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace StandInServers
{
    public sealed class ErrorReportServer : StandInServer
    {
        public ErrorReportServer(string address, string dataFolder)
            : base("error report server", address, dataFolder)
        {
        }

        protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(ReadBody(request)), Encoding.UTF8);
            if (form.Count != 1 || string.IsNullOrEmpty(form[0]))
            {
                Answer(response, 400, "text/plain", "Send the report as one form field.");
                return;
            }
            string saved = SaveNumbered(Path.Combine(DataFolder, "reports"), "report", ".xml", Encoding.UTF8.GetBytes(form[0]));
            Log("report saved as " + saved);
            Answer(response, 200, "text/plain", "-412287046");
        }
    }
}
