using System;

namespace SlimEngine
{
    /// <summary>
    /// An integer grid position.
    /// </summary>
    public struct MyPoint
    {
        public static readonly MyPoint Zero = new MyPoint(0, 0);

        public int X;
        public int Y;

        public MyPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The nearest grid position, e.g. (2.6, -0.4) gives (3, 0).
        /// </summary>
        public static MyPoint CreateRounded(float x, float y)
        {
            return new MyPoint((int)Math.Round(x), (int)Math.Round(y));
        }

        public override string ToString()
        {
            return X + " / " + Y;
        }
    }
}
