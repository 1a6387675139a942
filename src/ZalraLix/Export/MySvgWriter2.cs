using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Text;

namespace ZalraLix.Export
{
    /// <summary>
    /// Collects lines, circles and texts and gives them as SVG code. The picture covers every
    /// point drawn and every point passed to UpdateDimensions. Elements are drawn in list order, so
    /// with InsertMode AtBeginning new elements go below the ones drawn before.
    /// </summary>
    public sealed class MySvgWriter2 : IDisposable
    {
        public enum InsertModeEnum
        {
            AtEnd = 0,
            AtBeginning = 1,
        }

        public enum TextAlignmentEnum
        {
            Left = 0,
            Center = 1,
            Right = 2,
        }

        private readonly List<string> elements = new List<string>();
        private RectangleF? bounds;
        /// <summary>
        /// Next slot for AtBeginning inserts. It only grows, so a run of such inserts keeps its
        /// order: [A, B] then C and D gives [C, D, A, B]. A later AtBeginning insert still goes
        /// after C and D.
        /// </summary>
        private int beginningInsertIndex;

        public InsertModeEnum InsertMode { get; set; }

        public void DrawLine(PointF from, PointF to, Pen pen)
        {
            UpdateDimensions(from);
            UpdateDimensions(to);
            Add("<line x1=\"" + N(from.X) + "\" y1=\"" + N(from.Y) + "\" x2=\"" + N(to.X) + "\" y2=\"" + N(to.Y) + "\" " + Stroke(pen) + " />");
        }

        public void DrawCircle(PointF center, float radius, Pen pen)
        {
            // The bounds take the circle's enclosing square. Stroke widths are not added, here or
            // for lines.
            UpdateDimensions(new PointF(center.X - radius, center.Y - radius));
            UpdateDimensions(new PointF(center.X + radius, center.Y + radius));
            Add("<circle cx=\"" + N(center.X) + "\" cy=\"" + N(center.Y) + "\" r=\"" + N(radius) + "\" fill=\"none\" " + Stroke(pen) + " />");
        }

        /// <summary>
        /// Text whose baseline starts at position (for Left; Center and Right align the text's
        /// middle or end there). size is the space the text takes.
        /// </summary>
        public void DrawString(string text, PointF position, Font font, Color color, SizeF size, TextAlignmentEnum alignment)
        {
            // Left edge of the text box: Center at x 100 with width 40 gives 80, so the box spans
            // 80 to 120.
            float left = alignment == TextAlignmentEnum.Left ? position.X
                : alignment == TextAlignmentEnum.Center ? position.X - size.Width / 2 : position.X - size.Width;
            // The box reaches size.Height above the baseline, because SVG y grows downward.
            UpdateDimensions(new PointF(left, position.Y - size.Height));
            UpdateDimensions(new PointF(left + size.Width, position.Y));
            string anchor = alignment == TextAlignmentEnum.Left ? "start" : alignment == TextAlignmentEnum.Center ? "middle" : "end";
            // Font name and text are HTML-encoded so that characters like <, & or quotes do not
            // break the markup.
            Add("<text x=\"" + N(position.X) + "\" y=\"" + N(position.Y) + "\" font-family=\"" + WebUtility.HtmlEncode(font.FontFamily.Name)
                + "\" font-size=\"" + N(font.Size) + "\" fill=\"" + ColorText(color) + "\" text-anchor=\"" + anchor + "\">"
                + WebUtility.HtmlEncode(text) + "</text>");
        }

        public void UpdateDimensions(PointF point)
        {
            if (!bounds.HasValue)
            {
                // The first point gives an empty rectangle at that point, and later points widen
                // it.
                bounds = new RectangleF(point, SizeF.Empty);
                return;
            }
            RectangleF b = bounds.Value;
            float left = Math.Min(b.Left, point.X);
            float top = Math.Min(b.Top, point.Y);
            float right = Math.Max(b.Right, point.X);
            float bottom = Math.Max(b.Bottom, point.Y);
            bounds = RectangleF.FromLTRB(left, top, right, bottom);
        }

        /// <summary>
        /// The SVG code of the picture, shown in the given size.
        /// </summary>
        public string GetCode(Size size)
        {
            // With no point the view box is 0 0 1 1. Width and height are kept at least 1 because
            // a view box of zero width or height disables rendering.
            RectangleF b = bounds ?? new RectangleF(0, 0, 1, 1);
            var sb = new StringBuilder();
            sb.Append("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"" + size.Width + "\" height=\"" + size.Height
                + "\" viewBox=\"" + N(b.X) + " " + N(b.Y) + " " + N(Math.Max(b.Width, 1)) + " " + N(Math.Max(b.Height, 1)) + "\">");
            foreach (string element in elements)
                sb.Append(element);
            sb.Append("</svg>");
            return sb.ToString();
        }

        public void Dispose()
        {
            elements.Clear();
        }

        private void Add(string element)
        {
            if (InsertMode == InsertModeEnum.AtBeginning)
                elements.Insert(beginningInsertIndex++, element);
            else
                elements.Add(element);
        }

        private static string Stroke(Pen pen)
        {
            return "stroke=\"" + ColorText(pen.Color) + "\" stroke-width=\"" + N(pen.Width) + "\"";
        }

        private static string ColorText(Color color)
        {
            // Alpha is not written, so translucent colors are drawn opaque.
            return "rgb(" + color.R + "," + color.G + "," + color.B + ")";
        }

        private static string N(float value)
        {
            // Invariant culture keeps a point as the decimal separator in any locale. At most
            // three decimals are kept, so 1.23456 gives "1.235" and 2 gives "2".
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }
    }
}
