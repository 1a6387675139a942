using System;
using System.Drawing;

namespace SlimEngine
{
    /// <summary>
    /// A 2D array of values indexed [x, y]. TSelf is the concrete grid type, so that CopyArea
    /// returns the same kind of grid.
    /// </summary>
    [Serializable]
    public abstract class Grid<T, TSelf> where TSelf : Grid<T, TSelf>
    {
        [System.Xml.Serialization.XmlIgnore]
        public T[,] Values;

        protected Grid(int width, int height)
            : this(new T[width, height])
        {
        }

        protected Grid(T[,] values)
        {
            Values = values;
        }

        public int Width { get { return Values.GetLength(0); } }
        public int Height { get { return Values.GetLength(1); } }

        public T this[int x, int y]
        {
            get { return Values[x, y]; }
            set { Values[x, y] = value; }
        }

        public void FillValues(T value)
        {
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                    Values[x, y] = value;
        }

        /// <summary>
        /// A new grid holding the cells from start to endInclusive.
        /// </summary>
        public TSelf CopyArea(Point start, Point endInclusive)
        {
            TSelf destination = CreateNew(endInclusive.X - start.X + 1, endInclusive.Y - start.Y + 1);
            BeforeCopyArea(start, endInclusive, destination);
            for (int x = 0; x < destination.Width; x++)
                for (int y = 0; y < destination.Height; y++)
                    destination.Values[x, y] = Values[start.X + x, start.Y + y];
            return destination;
        }

        /// <summary>
        /// Called by CopyArea before the values are copied into destination.
        /// </summary>
        protected virtual void BeforeCopyArea(Point start, Point endInclusive, TSelf destination)
        {
        }

        protected abstract TSelf CreateNew(int width, int height);
    }

    /// <summary>
    /// A plain grid without further meaning.
    /// </summary>
    [Serializable]
    public class ConcreteGrid<T> : Grid<T, ConcreteGrid<T>>
    {
        public ConcreteGrid(int width, int height)
            : base(width, height)
        {
        }

        public ConcreteGrid(T[,] values)
            : base(values)
        {
        }

        /// <summary>
        /// Two triangles per cell, made of the values at its corners, e.g. vertex indices laid out
        /// like the grid. Seen from above (x to the right, y away), the triangles run clockwise,
        /// which Direct3D takes as front faces.
        /// </summary>
        public T[] GetTriangleList()
        {
            if (Width < 2 || Height < 2)
                return new T[0];
            T[] result = new T[(Width - 1) * (Height - 1) * 6];
            int i = 0;
            for (int x = 0; x < Width - 1; x++)
            {
                for (int y = 0; y < Height - 1; y++)
                {
                    result[i++] = Values[x, y];
                    result[i++] = Values[x, y + 1];
                    result[i++] = Values[x + 1, y];

                    result[i++] = Values[x + 1, y];
                    result[i++] = Values[x, y + 1];
                    result[i++] = Values[x + 1, y + 1];
                }
            }
            return result;
        }

        protected override ConcreteGrid<T> CreateNew(int width, int height)
        {
            return new ConcreteGrid<T>(width, height);
        }
    }
}
