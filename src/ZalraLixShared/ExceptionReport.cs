using System;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace ZalraLixShared
{
    /// <summary>
    /// An error report: the exception, the memory figures at the time of the error and what the
    /// user wrote about it, together with the program and system versions. Nothing is read from
    /// the user's files.
    /// </summary>
    public class ExceptionReport
    {
        private readonly Exception exception;
        private readonly MemoryStats memoryStats;
        private readonly string whatDidYouDo;
        private readonly string comment;
        private readonly DateTime time = DateTime.UtcNow;

        /// <summary>
        /// Exception and memory figures may be null.
        /// </summary>
        public ExceptionReport(Exception exception, MemoryStats memoryStats, string whatDidYouDo, string comment)
        {
            this.exception = exception;
            this.memoryStats = memoryStats;
            this.whatDidYouDo = whatDidYouDo ?? string.Empty;
            this.comment = comment ?? string.Empty;
        }

        /// <summary>
        /// The report as XML, the form in which it is sent and saved.
        /// </summary>
        public string GetXML()
        {
            XElement report = new XElement("ExceptionReport",
                new XElement("Program", Assembly.GetExecutingAssembly().GetName().Version.ToString()),
                new XElement("Time", time.ToString("o", CultureInfo.InvariantCulture)),
                new XElement("OS", Environment.OSVersion.ToString()),
                new XElement("Runtime", Environment.Version.ToString()),
                new XElement("Exception", exception == null ? string.Empty : exception.ToString()),
                new XElement("Memory", memoryStats == null ? string.Empty : memoryStats.ToString()),
                new XElement("WhatDidYouDo", whatDidYouDo),
                new XElement("Comment", comment));
            return report.ToString();
        }
    }
}
