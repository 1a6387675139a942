/*
 * Declares a sealed subclass of DetailedException that adds no members and forwards both
 * constructor strings, in order, to its base.
 */
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Drawing.Layout;
using ZalraLixShared;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Xml.Serialization;

internal sealed class StringPairEntry : DetailedException
{
	public StringPairEntry(string first, string second) : base(first, second)
	{
	}
}
