using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalraLix.Export;

namespace ZalraLix
{
    /// <summary>
    /// Writes cue rows as CSV text, the cells joined by Separator. Separators, quotes and line
    /// breaks are removed from the cells, so every row has the same number of columns; a column
    /// whose description keeps special characters is written quoted instead, its quotes doubled.
    /// </summary>
    sealed class CsvWriter : CueRowWriter
    {
        private readonly StreamWriter output;
        private readonly IList<ExportDataDescription> descriptions;

        /// <summary>
        /// Columns from user-chosen descriptions; their texts are the header, written when
        /// WriteHeader is set.
        /// </summary>
        public CsvWriter(IList<ExportDataDescription> columns, StreamWriter output)
            : base(new string[0], columns.Cast<ExportColumn>().ToList())
        {
            this.output = output;
            this.descriptions = columns;
            Separator = ",";
        }

        /// <summary>
        /// Columns with a fixed header, written when it is not empty.
        /// </summary>
        public CsvWriter(IList<string> headers, IList<ExportColumn> columns, StreamWriter output)
            : base(headers, columns)
        {
            this.output = output;
            Separator = ",";
        }

        public string Separator { get; set; }

        public bool WriteHeader { get; set; }

        /// <summary>
        /// The header, when WriteHeader is set, and one row per cue.
        /// </summary>
        public void Write(EffectStatisticsProvider stats, ExportData<ExportCue> data)
        {
            if (WriteHeader && descriptions != null)
                WriteRow(descriptions.Select(d => d.UIText).ToArray());
            WriteAll(stats, data);
        }

        protected override void WriteRow(string[] row)
        {
            var cells = new string[row.Length];
            for (int i = 0; i < row.Length; i++)
            {
                string cell = row[i] ?? string.Empty;
                bool keep = descriptions != null && i < descriptions.Count && descriptions[i].csv_DontRemoveSpecialCharactersInThisColumn;
                cells[i] = keep ? "\"" + cell.Replace("\"", "\"\"") + "\"" : RemoveSpecialCharacters(cell);
            }
            output.WriteLine(string.Join(Separator, cells));
        }

        private string RemoveSpecialCharacters(string cell)
        {
            if (!string.IsNullOrEmpty(Separator))
                cell = cell.Replace(Separator, string.Empty);
            return cell.Replace("\"", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        public override void Dispose()
        {
            output.Flush();
            base.Dispose();
        }
    }
}
