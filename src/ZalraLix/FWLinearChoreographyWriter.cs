using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace ZalraLix
{
    /// <summary>
    /// Writes the linear choreography text: a header of the field names, then one row per cue,
    /// the cells separated by semicolons, UTF-8 without a byte order mark. The cells come already
    /// formatted (in the culture the caller names); semicolons and line breaks are removed from
    /// them. Disposing the writer closes the stream.
    /// </summary>
    sealed class FWLinearChoreographyWriter : CueRowWriter
    {
        private readonly StreamWriter output;

        public FWLinearChoreographyWriter(IList<string> fieldNames, IList<ExportColumn> fields, Stream stream, CultureInfo culture)
            : base(fieldNames, fields)
        {
            output = new StreamWriter(stream, new UTF8Encoding(false));
        }

        protected override void WriteRow(string[] row)
        {
            var cells = new string[row.Length];
            for (int i = 0; i < row.Length; i++)
                cells[i] = (row[i] ?? string.Empty).Replace(";", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
            output.WriteLine(string.Join(";", cells));
        }

        public override void Dispose()
        {
            output.Dispose();
            base.Dispose();
        }
    }
}
