using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace ZalraLix.Export
{
    /// <summary>
    /// Writes an HTML report page. The title is HTML put at the top of the page (its text, without
    /// tags, is also the page title); Write takes HTML as it is, while headlines and table cells are
    /// plain text and get encoded. Disposing the writer closes the page; the stream stays with its
    /// owner.
    /// </summary>
    public sealed class MyHTMLWriter : IDisposable
    {
        private TextWriter output;

        public MyHTMLWriter(TextWriter output, string title)
        {
            this.output = output;
            output.WriteLine("<!DOCTYPE html>");
            output.WriteLine("<html>");
            output.WriteLine("<head>");
            output.WriteLine("<meta charset=\"utf-8\" />");
            output.WriteLine("<title>" + WebUtility.HtmlEncode(WebUtility.HtmlDecode(Regex.Replace(title, "<[^>]*>", string.Empty)).Trim()) + "</title>");
            output.WriteLine("<style>table { border-collapse: collapse; } th, td { border: 1px solid #999; padding: 2px 6px; }</style>");
            output.WriteLine("</head>");
            output.WriteLine("<body>");
            output.WriteLine(title);
        }

        public void Write(string html)
        {
            output.WriteLine(html);
        }

        public void WriteSubHeadline(string text)
        {
            output.WriteLine("<h2>" + WebUtility.HtmlEncode(text) + "</h2>");
        }

        public void WriteSeparator()
        {
            output.WriteLine("<hr />");
        }

        /// <summary>
        /// A table with the headers in its first row and one row below for each entry of rows.
        /// </summary>
        public void WriteVerticalTable(IEnumerable<string[]> rows, params string[] headers)
        {
            output.WriteLine("<table>");
            output.Write("<tr>");
            foreach (string header in headers)
                output.Write("<th>" + WebUtility.HtmlEncode(header) + "</th>");
            output.WriteLine("</tr>");
            foreach (string[] row in rows)
            {
                output.Write("<tr>");
                foreach (string cell in row)
                    output.Write("<td>" + WebUtility.HtmlEncode(cell) + "</td>");
                output.WriteLine("</tr>");
            }
            output.WriteLine("</table>");
        }

        public void Dispose()
        {
            if (output == null)
                return;
            output.WriteLine("</body>");
            output.WriteLine("</html>");
            output.Flush();
            output = null;
        }
    }
}
