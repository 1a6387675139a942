using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Draws the rubber-band frame of a selection drag on the screen. Each new frame first erases
/// the previous one (the frame is drawn reversibly); disposing erases the last.
/// </summary>
internal sealed class SelectionHelper : IDisposable
{
    private Rectangle lastFrame = Rectangle.Empty;

    public SelectionHelper()
    {
    }

    /// <param name="screenOrigin">Where the drag started, in screen coordinates.</param>
    /// <param name="size">Drag distance; negative when dragging up or to the left.</param>
    public void DrawSelectionFrame(Point screenOrigin, Size size)
    {
        Erase();
        Rectangle frame = new Rectangle(
            Math.Min(screenOrigin.X, screenOrigin.X + size.Width),
            Math.Min(screenOrigin.Y, screenOrigin.Y + size.Height),
            Math.Abs(size.Width),
            Math.Abs(size.Height));
        ControlPaint.DrawReversibleFrame(frame, Color.Black, FrameStyle.Dashed);
        lastFrame = frame;
    }

    private void Erase()
    {
        if (!lastFrame.IsEmpty)
        {
            ControlPaint.DrawReversibleFrame(lastFrame, Color.Black, FrameStyle.Dashed);
            lastFrame = Rectangle.Empty;
        }
    }

    public void Dispose()
    {
        Erase();
    }
}
