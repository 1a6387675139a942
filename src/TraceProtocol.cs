/// <summary>
/// Channel of a DebugHelper.Trace message.
/// </summary>
enum TraceProtocol
{
}
