unsafe internal partial class MemoryTexture
{
    /// <summary>
    /// Address of pixel (x, y) in the locked bitmap; rows are SubjectWidth bytes apart. Only
    /// valid between BeginDraw and EndDraw, and x and y are not checked.
    /// </summary>
    PixelData* PixelAt(int x, int y)
    {
        return (PixelData*)(pBase + y * SubjectWidth + x * sizeof(PixelData));
    }
}
