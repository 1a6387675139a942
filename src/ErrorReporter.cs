/// <summary>
/// Posts an exception report's XML as a single form field to the error-report server through a
/// UTF-8 WebClient, while a marquee progress window runs through ShowInSeparateThread. The nested
/// finally blocks dispose the client and then the progress window even when the upload throws, and
/// the exception then propagates to the caller. The server's text reply is compared with an
/// expected decoded string, and that outcome goes only to DebugHelper.Step, not to the caller.
/// </summary>
internal static class ErrorReporter
{
    public static void SendErrorReport(ZalraLixShared.ExceptionReport report)
    {
        System.Net.WebClient client;
        ZalraLix.UI.GenericUI.LoadingBAr progress;
        byte[] response;
        System.Collections.Specialized.NameValueCollection values;
        string url = ZalraLix.GlobalSettings.ServerAddress(ZalraLix.GlobalSettings.ErrorReportServer, "report", ResourceStrings.DecodeString(-412287013));
        progress = new ZalraLix.UI.GenericUI.LoadingBAr(ResourceStrings.DecodeString(-412287089));
        try
        {
            progress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            progress.ShowInSeparateThread();
            client = new System.Net.WebClient();
            try
            {
                client.Encoding = System.Text.Encoding.UTF8;
                values = new System.Collections.Specialized.NameValueCollection();
                string xml = report.GetXML();
                values.Add(ResourceStrings.DecodeString(-412287081), xml);
                response = client.UploadValues(url, ResourceStrings.DecodeString(-412287065), values);
                string answer = client.Encoding.GetString(response);
                DebugHelper.Step(answer == ResourceStrings.DecodeString(-412287046));
            }
            finally
            {
                ((System.IDisposable)client).Dispose();
            }
        }
        finally
        {
            ((System.IDisposable)progress).Dispose();
        }
    }
}
