/*
 * A timeline item with a position, a size that is always 15 pixels high, a name and a selection
 * flag. It draws itself as an outlined rectangle.
 */
using System.Drawing;

namespace ZalraLix
{
    /// <summary>
    /// Timeline item
    /// </summary>
    public class OldTLI
    {
        public Point Position { get; set; }
        public Size Size { get; set; }
        public bool Selected { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The rectangle is rebuilt from Position and Size on every read, so it always matches
        /// their current values.
        /// </summary>
        public Rectangle Rectangle { get { return new Rectangle(Position, Size); } }

        Color defaultColor = Color.Azure;
        Color selectedColor = Color.LightGoldenrodYellow;

        public OldTLI(Point position, int width)
        {
            Size = new Size(width, 15);
            Position = position;
            Name = "Hallo Choreographie";
        }

        public void Draw(System.Drawing.Graphics graphics)
        {
            graphics.DrawRectangle(new Pen(defaultColor), Position.X, Position.Y, Size.Width, Size.Height);
        }

    }



}
