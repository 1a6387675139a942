/*
 * Stores a height field as a float grid indexed [x, y], where y maps to world Z and each value is
 * the height on world Y. It turns the grid into vertex arrays or a VertexGrid, builds random
 * Perlin or flat maps, samples the four heights around a point, and marches a ray forward to find
 * where it first dips below the surface.
 */
using System;
using System.Drawing;
using SlimDX;

namespace SlimEngine
{
    public class Heightmap : Grid<float, Heightmap>
    {
        public Vector3 Offset;

        public Heightmap(int x, int y, Vector3 offset)
            : base(new float[x, y])
        {
            Offset = offset;
            // Values is replaced with a fresh zeroed array of the same size, so every height
            // starts at 0.
            this.Values = new float[x, y];
        }

        public Heightmap()
            : base(2, 2)
        {
        }

        /// <summary>
        /// Spaces vertices by UnitsPerPatch and ignores Offset. For example, UnitsPerPatch 2 at
        /// cell (3, 1) gives (6, height, 2).
        /// </summary>
        public T[,] GetVertices<T>(float UnitsPerPatch) where T : struct, IVertexType, IPositionVertex
        {
            T[,] result = new T[Width, Height];

            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    float xF = x;
                    float yF = y;

                    result[x, y].Position = new Vector3(xF * UnitsPerPatch, this[x, y], yF * UnitsPerPatch);
                }
            }

            return result;
        }

        protected override void BeforeCopyArea(Point start, Point EndInclusive, Heightmap destination)
        {
            // Keeps the copied area at its world position: a copy starting at (10, 5) gets Offset
            // + (10, 0, 5).
            destination.Offset = Offset + new Vector3(start.X, 0, start.Y);
        }

        public static Heightmap CreateRandomPerlin(int size_x, int size_y, int octaves, float persistence, float frequency, float amplitude)
        {
            Heightmap map = new Heightmap(size_x, size_y, Vector3.Zero);
            var noise = new AForge.Math.PerlinNoise(octaves, persistence, frequency, amplitude);

            // Noise is sampled across 0 up to 1 (the end excluded) whatever the map size, so a
            // larger map samples the same noise region more finely; 256 columns step by 1/256.
            double xInter = 1d / size_x;
            double yInter = 1d / size_y;

            for (int x = 0; x < size_x; x++)
            {
                for (int y = 0; y < size_y; y++)
                {
                    double noiseValue = noise.Function2D(x * xInter, y * yInter);
                    map.Values[x, y] = (float)noiseValue;
                }
            }

            return map;
        }
        public VertexGrid<T> GetVertexGrid<T>() where T : struct, IPositionVertex, IVertexType
        {
            T[,] data = new T[this.Width, this.Height];
            for (int x = 0; x < this.Width; x++)
            {
                for (int y = 0; y < this.Height; y++)
                {
                    // Unlike GetVertices, the spacing here is one unit per cell, shifted by Offset
                    // on X and Z, while the height ignores Offset.Y.
                    data[x, y].Position = new Vector3(x + Offset.X, this[x, y], y + Offset.Z);
                }
            }

            return new VertexGrid<T>( data );
        }
        protected override Heightmap CreateNew(int x, int y)
        {
            return new Heightmap(x, y, Vector3.Zero);
        }

        public Patch<float> GetPatchByPoint(float x, float z)
        {
            // Floor and ceiling give the surrounding corners: x = 2.3 gives 2 and 3, and a whole
            // number gives the same column twice.
            int leftX = (int)Math.Floor(x);
            int rightX = (int)Math.Ceiling(x);
            int lowerY = (int)Math.Floor(z);
            int upperY = (int)Math.Ceiling(z);

            // Out-of-range coordinates collapse to the nearest edge, so all four corners may come
            // from one row or column; x = -1.5 uses column 0 twice.
            if (leftX < 0)
            {
                leftX = rightX = 0;
            }
            if (lowerY < 0)
            {
                lowerY = upperY = 0;
            }
            if (rightX >= this.Width)
            {
                rightX = leftX = this.Width - 1;
            }
            if (upperY >= this.Height)
            {
                upperY = lowerY = this.Height - 1;
            }
            // The Patch constructor takes left-lower, right-lower, left-upper, right-upper, so the
            // heights at z's floor row are passed first.
            return new Patch<float>(this.Values[leftX, lowerY], this.Values[rightX, lowerY], this.Values[leftX, upperY], this.Values[rightX, upperY]);
        }

        /// <summary>
        /// Marches from startPoint in half-unit steps for up to Width + Height + |startPoint|
        /// units. It reports the first cell from MyPoint.CreateRounded(X, Z) that lies inside the
        /// grid and has a height above the current point's Y. A thin peak between two samples can
        /// be stepped over.
        /// </summary>
        public bool Intersection( SlimDX.Vector3 startPoint, SlimDX.Vector3 viewDirection, out MyPoint point )
        {
            viewDirection.Normalize();

            float maxRayDistance = this.Width + this.Height;
            maxRayDistance += startPoint.Length();

            float traveledDistance = 0;

            Vector3 stepMove = (viewDirection * 0.5f);
            float stepLength = stepMove.Length();

            Vector3 currentPoint = startPoint;

            while (traveledDistance < maxRayDistance)
            {
                MyPoint p = MyPoint.CreateRounded(currentPoint.X, currentPoint.Z);

                if( p.X >= 0 && p.Y >= 0 && p.X < this.Width && p.Y < this.Height &&
                    currentPoint.Y < this.Values[p.X, p.Y] )
                {
                    point = p;
                    return true;
                }
                Vector3.Add(ref currentPoint, ref stepMove, out currentPoint);

                traveledDistance += stepLength;
            }

            // A miss returns false together with MyPoint.Zero.
            point = MyPoint.Zero;
            return false;
        }

        public static Heightmap CreateFlat(int size, int size_2, float height)
        {
            var heightmap = new Heightmap(size, size_2, Vector3.Zero);
            heightmap.FillValues(height);
            return heightmap;
        }
    }
}
