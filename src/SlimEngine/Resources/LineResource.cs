/*
 * Wraps a Direct3D 9 antialiased line drawer as a device resource created in Load. It draws
 * polylines either in screen space or through the renderer's view and projection. A static helper
 * projects a point to viewport coordinates, clamping it to the clip volume and reporting whether
 * any clamping happened.
 */
using SlimDX.Direct3D9;
using Matrix = SlimDX.Matrix;

namespace SlimEngine.Resources
{
    public class LineResource : Resource
    {
        public SlimDX.Direct3D9.Line line;

        public LineResource()
        {
        }

        public override void Dispose()
        {
            if (line != null) line.Dispose();
            line = null;
            base.Dispose();
        }

        internal override void Load(MyDevice device)
        {
            // Load must run before any draw, because line stays null until then.
            line = new SlimDX.Direct3D9.Line(device);
            line.Antialias = true;
        }

        public void DrawLines(SlimDX.Vector2[] vertices, SlimDX.Color4 color, float width)
        {
            line.Width = width;
            line.Draw(vertices, color);
        }

        public void DrawLinesTransformed(SlimDX.Vector3[] vertices, Renderer r, SlimDX.Color4 color, float width)
        {
            var transformed = new SlimDX.Vector2[vertices.Length];
            SlimDX.Vector3 b;
            // The matrix is view times projection only, with no world matrix, so vertices are
            // taken as world-space positions.
            Matrix m = r.View * r.Projection;
            for (int i = 0; i < vertices.Length; i++)
            {
                b = SlimDX.Vector3.Project(vertices[i],
                    r.Device.Viewport.X,
                    r.Device.Viewport.Y,
                    r.Device.Viewport.Width,
                    r.Device.Viewport.Height,
                    r.Device.Viewport.MinZ,
                    r.Device.Viewport.MaxZ,
                    m);

                transformed[i] = new SlimDX.Vector2(b.X, b.Y);
            }
            line.Width = width;
            line.DrawTransformed(vertices, m, color);
        }

        // does the same as the d3dx project method but the viewport bit is handled in a different way (clipping)
        public static SlimDX.Vector2 ProjectAndClipToViewport(SlimDX.Vector3 pVector, float pX, float pY, float pWidth, float pHeight, float pMinZ, float pMaxZ, SlimDX.Matrix pWorldViewProjection, out bool pWasInsideScreen)
        {
            SlimDX.Vector4 v = SlimDX.Vector4.Zero;
            SlimDX.Vector4 u = new SlimDX.Vector4(pVector, 1.0f);

            SlimDX.Vector4.Transform(ref u, ref pWorldViewProjection, out v); // matrix must be in non-transposed order!

            pWasInsideScreen = true;

            // X and Y are held within minus W to plus W and Z within 0 to W, the Direct3D clip
            // volume, and any clamp marks the point as outside. For example, with W = 2 and X = 3,
            // X becomes 2, so X/W = 1, the right edge.
            if (v.X < -v.W) { v.X = -v.W; pWasInsideScreen = false; }
            if (v.X > v.W) { v.X = v.W; pWasInsideScreen = false; }

            if (v.Y < -v.W) { v.Y = -v.W; pWasInsideScreen = false; }
            if (v.Y > v.W) { v.Y = v.W; pWasInsideScreen = false; }

            if (v.Z < 0) { v.Z = 0; pWasInsideScreen = false; }
            if (v.Z > v.W) { v.Z = v.W; pWasInsideScreen = false; }

            // Project vector from image space into viewport space
            v.X /= v.W;
            v.Y /= v.W;
            v.Z /= v.W;

            // X maps from -1..1 to pX..pX+pWidth, and Y is flipped so that +1 is the top. For
            // example, X/W = 0 with width 800 and pX = 0 gives 400.
            v.X = (float)((v.X + 1) * 0.5 * pWidth) + pX;
            v.Y = (float)((1 - v.Y) * 0.5 * pHeight) + pY;
            // Z is mapped into the depth range but is not part of the returned vector.
            v.Z = (pMaxZ - pMinZ) * v.Z + pMinZ;

            return new SlimDX.Vector2(v.X, v.Y);
        }
    }
}
