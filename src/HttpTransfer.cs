using System.Net;

/// <summary>
/// The web client of the update download and the video upload. A ProgressDialog follows its
/// asynchronous transfers through the client's progress and completion events.
/// </summary>
internal sealed class HttpTransfer : WebClient
{
}
