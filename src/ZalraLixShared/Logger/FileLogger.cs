using System.IO;

namespace ZalraLixShared.Logger
{
    /// <summary>
    /// Logs to a text file.
    /// </summary>
    public class FileLogger : Logger
    {
        private readonly StreamWriter sw;
        private readonly FileStream fs;
        public FileLogger(string fn) : this(fn, false) {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileLogger"/> class.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public FileLogger(string filename,bool append) {
            if (append) {
                // Append creates a missing file and otherwise writes at its end. Create truncates.
                fs = new FileStream(filename, FileMode.Append);
            }
            else {
                fs = new FileStream(filename, FileMode.Create);
            }
            sw = new StreamWriter(fs);
        }

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public override void Dispose() {
            // The writer goes first so its buffered text reaches the file stream before that
            // closes.
            sw.Dispose();
            fs.Dispose();
        }

        /// <summary>
        /// Writes a line to the text file.
        /// </summary>
        /// <param name="contents">The string to put.</param>
        protected override void WriteLine(string contents) {
            sw.WriteLine(contents);
            // Flushing every line gets text to the file even if Dispose never runs.
            sw.Flush();
        }
    }

}
