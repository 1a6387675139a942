/*
 * Shows registration failure dialogs. For a web error, the dialog adds the HTTP response's status,
 * method and body.
 */
using System;
using System.IO;
using System.Net;
using ZalraLix;

sealed class WebErrorReporter
{
    public WebErrorReporter()
    {
    }

    public static void ShowGenericError()
    {
        Dialogs.ShowError(L.Loc("ERROR: Your registration failed."), null);
    }

    internal static void ShowWebError(WebException ex)
    {
        var wRes = ex.Response as HttpWebResponse;
        // A response that is present but not HTTP is shown as a raw exception instead.
        if (wRes == null && ex.Response != null)
        {
            Dialogs.ShowException("MyContract.Invariant", ex, null);
            return;
        }
        var msg = L.Loc("ERROR: Your registration failed.");
        // With no response at all, only the generic failure line is shown.
        if (wRes != null)
            msg += Environment.NewLine + L.Loc(
                "If you paid for your license, please resend the data from the email 'Your license file for ZalraLix-APS'" +
                " or pull your login info from the online_payment-folder. You can NOT use this registration with any other effect system." +
                " Otherwise, please forgive me for this irritating system intrusiveness.") +
                "\n\n" + DescribeResponse(wRes);
        Dialogs.ShowError(msg, null);
    }

    internal static string DescribeResponse(HttpWebResponse wRes)
    {
        // Reads the entire response stream, so the text includes the full body after the status
        // line.
        return wRes.StatusCode + " " + wRes.StatusDescription + ResourceStrings.DecodeString(-412225537) + wRes.Method
            + Environment.NewLine + new StreamReader(wRes.GetResponseStream()).ReadToEnd();
    }
}
