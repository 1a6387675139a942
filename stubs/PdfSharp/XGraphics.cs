// Stand-in for PDFsharp's GDI+ drawing (PdfSharp.Drawing): PDFsharp 6.2.4, the version served, is
// the cross-platform build and cannot draw onto a System.Drawing.Graphics, which the label preview
// (BeforeLabelExport -> ExportData.PrintCuesAsLabels) does through XGraphics.FromGraphics. Only what
// the label code calls is here, and it draws for real onto that Graphics: one XGraphics unit (a
// point in PDFsharp) is one unit of the Graphics' world coordinates, and font sizes are given in
// the same units.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PdfSharp.Drawing
{
    public struct XSize
    {
        public XSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public struct XRect
    {
        public XRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        internal RectangleF ToRectangleF()
        {
            return new RectangleF((float)X, (float)Y, (float)Width, (float)Height);
        }
    }

    /// <summary>
    /// Drawing surface over a GDI+ Graphics. Disposing it leaves the Graphics to its owner.
    /// </summary>
    public sealed class XGraphics : IDisposable
    {
        private Graphics gfx;

        private XGraphics(Graphics gfx)
        {
            this.gfx = gfx;
        }

        /// <summary>
        /// size is the page size PDFsharp would report; drawing does not need it.
        /// </summary>
        public static XGraphics FromGraphics(Graphics graphics, XSize size)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            return new XGraphics(graphics);
        }

        internal Graphics Graphics
        {
            get
            {
                if (gfx == null)
                    throw new ObjectDisposedException("XGraphics");
                return gfx;
            }
        }

        public void DrawRectangle(XPen pen, double x, double y, double width, double height)
        {
            using (var gdiPen = pen.CreateGdiPen())
            {
                Graphics.DrawRectangle(gdiPen, (float)x, (float)y, (float)width, (float)height);
            }
        }

        /// <summary>
        /// Draws one line of text placed in the rectangle by the format; like PDFsharp, the text
        /// is neither wrapped nor clipped.
        /// </summary>
        public void DrawString(string s, XFont font, XBrush brush, XRect layoutRectangle, XStringFormat format)
        {
            using (var gdiFont = font.CreateGdiFont())
            using (var gdiBrush = brush.CreateGdiBrush())
            using (var gdiFormat = format.CreateGdiFormat())
            {
                gdiFormat.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                Graphics.DrawString(s, gdiFont, gdiBrush, layoutRectangle.ToRectangleF(), gdiFormat);
            }
        }

        public void Dispose()
        {
            gfx = null;
        }
    }

    public enum XFontStyle
    {
        Regular = 0,
        Bold = 1,
    }

    public sealed class XFont
    {
        private readonly string familyName;
        private readonly double emSize;
        private readonly FontStyle style;

        public XFont(string familyName, double emSize, XFontStyle style)
        {
            this.familyName = familyName;
            this.emSize = emSize;
            this.style = (FontStyle)style;
        }

        internal Font CreateGdiFont()
        {
            return new Font(familyName, (float)emSize, style, GraphicsUnit.World);
        }
    }

    public sealed class XPen
    {
        private readonly Color color;
        private readonly double width;

        internal XPen(Color color, double width)
        {
            this.color = color;
            this.width = width;
        }

        internal Pen CreateGdiPen()
        {
            return new Pen(color, (float)width);
        }
    }

    public static class XPens
    {
        public static XPen LightGray
        {
            get { return new XPen(Color.LightGray, 1); }
        }
    }

    public abstract class XBrush
    {
        internal abstract Brush CreateGdiBrush();
    }

    public sealed class XSolidBrush : XBrush
    {
        private readonly Color color;

        internal XSolidBrush(Color color)
        {
            this.color = color;
        }

        internal override Brush CreateGdiBrush()
        {
            return new SolidBrush(color);
        }
    }

    public static class XBrushes
    {
        public static XSolidBrush Black
        {
            get { return new XSolidBrush(Color.Black); }
        }
    }

    public sealed class XStringFormat
    {
        internal XStringFormat()
        {
        }

        internal StringFormat CreateGdiFormat()
        {
            return new StringFormat();
        }
    }

    public static class XStringFormats
    {
        /// <summary>
        /// Text starts at the top left corner of the layout rectangle.
        /// </summary>
        public static XStringFormat TopLeft
        {
            get { return new XStringFormat(); }
        }
    }
}
