// Part of the stand-in for PDFsharp's GDI+ drawing (see XGraphics.cs). The label code draws only
// through PdfSharp.Drawing; these two enums of PDFsharp are here so that the code's imports of the
// namespaces PdfSharp and PdfSharp.Pdf resolve. Nothing uses them, and no PDF file is written.

namespace PdfSharp
{
    public enum PageOrientation
    {
        Portrait = 0,
        Landscape = 1,
    }
}

namespace PdfSharp.Pdf
{
    public enum PdfFontEncoding
    {
        WinAnsi = 0,
        Unicode = 1,
    }
}
