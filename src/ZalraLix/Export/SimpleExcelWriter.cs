/*
 * Writes rows of strings into a single sheet named "Export" of an NPOI HSSF (.xls) workbook. The
 * workbook is written to the supplied stream only in Dispose, so rows added after that never reach
 * the stream. Each value is stored as an integer cell if it parses as one, else as a float cell,
 * else as text, using the culture given for numbers.
 */
using System;
using System.Globalization;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ZalraLix.Export
{
    public class SimpleExcelWriter : IDisposable
    {
        private readonly HSSFWorkbook hssfworkbook;

        private readonly ISheet exportData;

        private readonly Stream output;

        /// <summary>
        /// Index of the next row to create, starting at 0, so AddRow calls fill consecutive rows
        /// from the top.
        /// </summary>
        private int rowCount = 0;

        private readonly CultureInfo cultureForNumbers;


        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "row")]
        public SimpleExcelWriter(Stream outputStream, CultureInfo cultureForNumbers)
        {
            this.cultureForNumbers = cultureForNumbers;
            this.output = outputStream;

            this.hssfworkbook = new HSSFWorkbook();
            this.exportData = hssfworkbook.CreateSheet("Export");
            var row = exportData.GetRow(0);
        }

        public void AddRow(params string[] val)
        {
            var row = exportData.CreateRow(rowCount++);
            for (int v = 0; v < val.Length; v++)
            {
                var intValue = 0;
                var floatValue = 0.0f;
                // The integer attempt comes first so "12" becomes an int cell; "1.5" fails it and
                // becomes a float under a culture whose decimal separator is ".", but text under
                // one using ",".
                if (int.TryParse(val[v], System.Globalization.NumberStyles.Integer, cultureForNumbers, out intValue))
                {
                    row.CreateCell(v).SetCellValue(intValue);
                }
                else if (float.TryParse(val[v], System.Globalization.NumberStyles.Float, cultureForNumbers, out floatValue))
                {
                    row.CreateCell(v).SetCellValue(floatValue);
                }
                else
                {
                    row.CreateCell(v).SetCellValue(val[v]);
                }
            }

        }

        public void Dispose()
        {
            // The stream is not closed here; the caller owns it.
            hssfworkbook.Write(output);
        }

    }
}
