/*
 * Subclass of LowLevelDrawer with no members of its own.
 */
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using SlimDX;

namespace ZalraLixShared.DrawingSystem
{
    public class ToPdfSharpDrawer : LowLevelDrawer
    {
        
    }
}
