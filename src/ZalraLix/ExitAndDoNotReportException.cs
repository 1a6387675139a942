using System;
namespace ZalraLix
{
    /// <summary>
    /// Ends the program without an error report. The start shows the message, if there is one, and
    /// exits; without one the user has already been told.
    /// </summary>
    [Serializable]
    public class ExitAndDoNotReportException : Exception
    {
        public ExitAndDoNotReportException()
            : base(string.Empty)
        {
        }

        public ExitAndDoNotReportException(string message)
            : base(message)
        {
        }
    }
}
