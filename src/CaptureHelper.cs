using System;
using System.Threading;

/// <summary>
/// What the video capture reached last, for the report when a frame writer fails.
/// </summary>
internal static class CaptureHelper
{
    private static string lastSuccess = "nothing captured yet";

    /// <summary>
    /// The last capture step that went through, such as a frame copied from the device or written.
    /// </summary>
    public static string LastSuccess
    {
        get { return Volatile.Read(ref lastSuccess); }
        set { Volatile.Write(ref lastSuccess, value); }
    }

    /// <summary>
    /// The memory and thread state of the process.
    /// </summary>
    public static string GetDebugInfo()
    {
        return "Managed memory: " + GC.GetTotalMemory(false) + " bytes, working set: " + Environment.WorkingSet
            + " bytes, thread: " + Thread.CurrentThread.ManagedThreadId + ", 64-bit process: " + Environment.Is64BitProcess;
    }
}
