using System;

namespace ZalraLixShared.Logger
{
    /// <summary>
    /// Base of the loggers: a subclass writes each line to its target and releases it on Dispose.
    /// </summary>
    public abstract class Logger : IDisposable
    {
        public abstract void Dispose();

        /// <summary>
        /// Writes one line to the log target.
        /// </summary>
        protected abstract void WriteLine(string contents);
    }
}
