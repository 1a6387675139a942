/*
 * Converts between screen pixels and world space for picking. GetTransformedMouseRay unprojects a
 * screen point at two depths to form a ray, MouserayPlaneIntersection intersects that ray with a
 * plane, and GetScreenCoordinatesForWorldPosition projects the other way. The file also holds
 * inclusive Range helpers, a LineRenderer that streams line vertices through one fixed 128-vertex
 * geometry, a Triangle struct, and OctreeTriangleInfo, which collects triangles for octree nodes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SlimDX.Direct3D9;
using SlimDX;

namespace SlimEngine
{
    public static class Gui3DUtility
    {
        /// <summary>
        /// Because the world matrix is part of the unprojection, the ray and the hit point are in
        /// that object's local space. When there is no hit, the method returns false and the point
        /// is all NaN.
        /// </summary>
        public static bool MouserayPlaneIntersection(Matrix world, PointF mouseCoordinates, Plane plane, SlimDX.Direct3D9.Viewport vpMatrix, Matrix viewProjection, out Vector3 intersection)
        {
            Ray mouseRay = GetTransformedMouseRay(mouseCoordinates, world, vpMatrix, viewProjection);

            float distance;
            bool hit = Ray.Intersects(mouseRay, plane, out distance);

            if (hit)
            {
                // Hit point = origin + direction × distance; the direction is normalized, so
                // distance is measured in the same units as the position.
                intersection = mouseRay.Position + mouseRay.Direction * distance;
            }
            else
            {
                intersection = new Vector3(float.NaN, float.NaN, float.NaN);
            }
            return hit;
        }

        public static Ray GetTransformedMouseRay(PointF screenCoordinates, Matrix worldMatrix, SlimDX.Direct3D9.Viewport viewport, Matrix viewProjection)
        {
            Vector3 nearScreenPoint = new Vector3(screenCoordinates.X, screenCoordinates.Y, 0);
            Vector3 farScreenPoint = new Vector3(screenCoordinates.X, screenCoordinates.Y, 1);

            // Unprojecting through world × viewProjection undoes the whole transform. Screen z
            // values of 0 and 1 give points on the near and far planes when the viewport depth
            // range is the usual 0..1.
            Vector3 nearWorldPoint = Vector3.Unproject(nearScreenPoint, viewport.X, viewport.Y, viewport.Width, viewport.Height, viewport.MinZ, viewport.MaxZ, worldMatrix * viewProjection);
            Vector3 direction = Vector3.Unproject(farScreenPoint, viewport.X, viewport.Y, viewport.Width, viewport.Height, viewport.MinZ, viewport.MaxZ, worldMatrix * viewProjection) - nearWorldPoint;
            // The ray runs from the near point toward the far point; it is normalized so
            // intersection distances stay in scene units.
            direction.Normalize();

            Ray result = new Ray(nearWorldPoint, direction);
            return result;
        }

        public static Vector3 GetScreenCoordinatesForWorldPosition(Vector3 worldCoordinates, Matrix world, SlimDX.Direct3D9.Viewport vp, Matrix viewProjection)
        {
            // The result holds X and Y in viewport pixels and Z as depth within MinZ..MaxZ.
            return Vector3.Project(worldCoordinates, vp.X, vp.Y, vp.Width, vp.Height, vp.MinZ, vp.MaxZ, world * viewProjection);
        }
    }
}

namespace SlimEngine.Helper
{
    /// <summary>
    /// Begin/End values are inclusive.
    /// </summary>
    public class Range<T> where T : struct
    {
        public T Start { get; set; }
        public T End { get; set; }
        public T Begin { get { return Start; } }
        /// <summary>
        /// Computed through double and converted back: for int 3..10 this gives 7, which is End
        /// minus Start, whereas IntRange.Size counts both ends and gives 8.
        /// </summary>
        public T Length { get { return (T)Convert.ChangeType(Convert.ToDouble(End) - Convert.ToDouble(Start), typeof(T)); } }

        public Range(T s, T e)
        {
            Start = s;
            End = e;
        }

        /// <summary>
        /// This range widened so that it covers at least other, e.g. 0..20 with -10..15 gives -10..20.
        /// </summary>
        public Range<T> EnsureMinMax(Range<T> other)
        {
            var c = Comparer<T>.Default;
            // Uses the default comparer for T, so any comparable struct works without arithmetic.
            return new Range<T>(c.Compare(other.Start, Start) < 0 ? other.Start : Start, c.Compare(other.End, End) > 0 ? other.End : End);
        }
    }
    public class IntRange : Range<int>
    {
        /// <summary>
        /// Counts both ends because the bounds are inclusive: 3..10 gives 8.
        /// </summary>
        public int Size { get { return End - Start + 1; } }
        public IntRange(int a, int b)
            : base(a, b)
        {
        }
    }
}

namespace SlimEngine
{
    public class LineRenderer : IDisposable
    {
        const int bufferSize = 128;

        Geometry<PositionVertex> geo;
        int bufferIndex;
        SceneObject so;
        Renderer r;
        /// <summary>
        /// One geometry with room for 128 vertices is created up front and reused for every call.
        /// </summary>
        public LineRenderer(ResourcePool p, Renderer r)
        {
            geo = p.CreateGeometry<PositionVertex>(bufferSize, Usage.WriteOnly, PrimitiveType.LineList);

            so = new SceneObject(geo);
            this.r = r;
        }
        /// <summary>
        /// The array is a line list, so each pair of vertices is one segment. An array of up to 127
        /// vertices goes up in one upload; a longer array is cut into 128-vertex chunks, and each
        /// chunk is uploaded and drawn before the next one overwrites it. For example, 300 vertices
        /// give chunks of 128, 128 and 44. Since 128 is even, pairs never straddle two chunks.
        /// </summary>
        public void DrawLines(PositionVertex[] lines)
        {
            if (lines.Length == 0)
                return;

            if (lines.Length < bufferSize)
            {
                // A count of 0 uploads the whole array.
                geo.SetData(lines, 0, 0);
                so.Render(r);
            }
            else
            {
                for (int offset = 0; offset < lines.Length; offset += bufferSize)
                {
                    int linesToRender = Math.Min(bufferSize, lines.Length - offset);

                    geo.SetData(lines, offset, linesToRender);
                    so.Render(r);
                }
            }
        }
        public void Dispose()
        {
            if (geo != null)
            {
                geo.Dispose();
            }
            if (so != null)
            {
                so.Dispose();
            }
            so = null;
        }
    }
    public struct Triangle
    {
        public Vector3 A, B, C;

        public Triangle(Vector3 a, Vector3 b, Vector3 c)
        {
            A = a;
            B = b;
            C = c;
        }

        public void GetBoundingBox(out BoundingBox bb)
        {
            bb = BoundingBox.FromPoints(new Vector3[] { A, B, C });
        }

        public Vector3[] PointsToArray()
        {
            return new[] {A, B, C};
        }

        public override string ToString()
        {
            // Only corner A is shown, to one decimal place.
            return A.X.ToString("F1") + " / " + A.Y.ToString("F1") + " / " + A.Z.ToString("F1");
        }

        public override int GetHashCode()
        {
            // XOR makes the hash independent of corner order, so the same three corners in any
            // order hash the same.
            return A.GetHashCode() ^ B.GetHashCode() ^ C.GetHashCode();
        }
    }

    /// <summary>
    /// Use this data type in the construction of an Octree.
    /// </summary>
    public struct OctreeTriangleInfo : ITreeData
    {
        public List<Triangle> Triangles;

        public bool IsEmpty { get { return Triangles == null || Triangles.Count == 0; } }

        public int Count
        {
            get
            {
                if (Triangles == null)
                    return 0;
                return Triangles.Count;
            }
        }

        /// <summary>
        /// Creates the list on first use. Because this is a struct, calling Add on a copy whose
        /// list is still null gives the new list only to that copy.
        /// </summary>
        internal void Add( Triangle tri )
        {
            if (Triangles == null)
                Triangles = new List<Triangle>();
            Triangles.Add(tri);
        }

        public bool HasTriangles
        {
            get { return Triangles != null && Triangles.Count > 0; }
        }
    }
}
