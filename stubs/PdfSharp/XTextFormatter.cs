// Stand-in for PDFsharp's XTextFormatter (PdfSharp.Drawing.Layout), part of the GDI+ drawing
// stand-in in XGraphics.cs: text wrapped at word boundaries inside a rectangle, drawn for real onto
// the XGraphics' Graphics.
using System.Drawing;

namespace PdfSharp.Drawing.Layout
{
    public class XTextFormatter
    {
        private readonly XGraphics gfx;

        public XTextFormatter(XGraphics gfx)
        {
            this.gfx = gfx;
        }

        /// <summary>
        /// Lines are broken at spaces and at line breaks in the text; only lines that fit into
        /// the rectangle as a whole are drawn.
        /// </summary>
        public void DrawString(string text, XFont font, XBrush brush, XRect layoutRectangle)
        {
            using (var gdiFont = font.CreateGdiFont())
            using (var gdiBrush = brush.CreateGdiBrush())
            using (var format = new StringFormat(StringFormatFlags.LineLimit))
            {
                format.Trimming = StringTrimming.Word;
                gfx.Graphics.DrawString(text, gdiFont, gdiBrush, layoutRectangle.ToRectangleF(), format);
            }
        }
    }
}
