/*
 * Keeps a per-pixel byte map the size of the overlay and darkens it where particles are drawn.
 * Update resets every cell to 255. DrawParticle projects each fragment to a pixel disc and blends
 * the cells under it toward a target value with a smooth falloff. ComputeDistance sums the cell
 * values over a screen rectangle, so lower totals mean more coverage.
 */
using System;
using System.Linq;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;

sealed class HeatmapRenderer : SpriteBase
{
    byte[][] color;

    public HeatmapRenderer(Bitmap overlayOnWhite, Size size)
        : base(overlayOnWhite, size)
    {
        // The map is indexed [x][y], with Size.Width columns of Size.Height bytes each.
        color = new byte[size.Width][];
        for (int i = 0; i < size.Width; i++)
        {
            color[i] = new byte[size.Height];
        }
    }

    public override void Update(ParticleEmitter entities)
    {
        for (int x = 0; x < Size.Width; x++)
            for (int y = 0; y < Size.Height; y++)
                color[x][y] = 255;
    }

    public unsafe override float ComputeDistance(ParticleEmitter entities, BoundingSphere b, ParticleSnapshot* particle, Rectangle bounds, Camera cam)
    {
        int x, y;
        float sum = 0f;
        int xx = Math.Max(0, bounds.X);
        int yy = Math.Max(0, bounds.Y);
        // Lower edges are clamped to 0; each cell adds at most 255, so a freshly reset 4×4 region
        // sums to 4080.
        for (x = xx; x < bounds.Right; x++)
            for (y = yy; y < bounds.Bottom; y++)
                sum += color[x][y];
        return sum;
    }

    public unsafe override void DrawParticle(ParticleSnapshot* particle, ref Vector3 fragmentPositionInWorld, Vector4 brightnessRemanenz, Camera cam)
    {
        const int ColorMax = 255;
        int sx = 0, sy = 0;

        //project center of fragment into 2D overlay space
        Viewport vp = new Viewport(sx, sy, Size.Width, Size.Height, 1f, 10000f);
        // Z is dropped after projection because only the X and Y pixel position is used.
        var pixelCenter = Vector3.Project
            (fragmentPositionInWorld, vp.X, vp.Y, vp.Width, vp.Height, vp.MinZ, vp.MaxZ, cam.GetView() * cam.GetProjection(vp.Width, vp.Height));
        pixelCenter.Z = 0f;

        //Compute screen-coordinates in pixel for the fragment position
        Vector3 v = fragmentPositionInWorld - cam.position;
        float dist = v.Length();
        dist = Math.Max(0.1f, dist);
        // 2·atan(0.5/dist) is the angle subtended by one world unit at distance dist, and dividing
        // by the vertical field of view converts it to pixels. The distance floor of 0.1 avoids a
        // zero divisor. avw_ppsm is then the particle's pixel radius, half its size times pixels
        // per unit.
        float angle = (float)Math.Atan(.5f / dist) * 2;
        float avw = angle / cam.VerticalFov;
        float avw_pixels = avw * vp.Height;
        int avw_ppsm = (int)Math.Round(particle->size * avw_pixels * 0.5f);

        //So, we need a bounding box for the fragment on the screen
        int minX, maxX, minY, maxY;
        minX = (int)pixelCenter.X - avw_ppsm;
        maxX = (int)pixelCenter.X + avw_ppsm;
        minY = (int)pixelCenter.Y - avw_ppsm;
        maxY = (int)pixelCenter.Y + avw_ppsm;

        //Only clamp against map size
        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX >= Size.Width) maxX = Size.Width - 1;
        if (maxY >= Size.Height) maxY = Size.Height - 1;

        // Scales pixel distance so the disc edge is 1, e.g. a 60-pixel radius gives 1/60 and a
        // pixel 30 away gives d = 0.5.
        float brightnessClip = 1f / (avw_pixels * particle->size / 2f);

        Vector2 p = new Vector2();
        for (int x = minX; x <= maxX; x++)
        {
            p.X = x;
            float xDist = p.X - pixelCenter.X;
            float xDistSquared = xDist * xDist;
            for (int y = minY; y <= maxY; y++)
            {
                p.Y = y;
                float yDist = p.Y - pixelCenter.Y;
                float dist2 = (float)Math.Sqrt(xDistSquared + yDist * yDist);

                float d = dist2 * brightnessClip;
                if (d > 1f || d < -1f)
                {
                    continue;
                }

                // The falloff 2d³−3d²+1 is 1 at the centre and 0 at the edge; at d = 0.5 it gives
                // 0.5.
                float d2 = d * d;
                float d3 = d2 * d;
                //truly this is the shape of the brightness over distance, its a polynom that can be derivatived at 0,0 to create a curve with a continous tangent
                float wpsm = 2f * d3 - 3 * d2 + 1f;

                float ColorDefiningBrightnessNormalized = wpsm * brightnessRemanenz.W;

                float oldColorDefiningBrightnessNormalized = (color[x][y]) / (float)ColorMax; // fetch current brightness 
                // Linear blend from the old value toward brightnessRemanenz.X by the weight; e.g.
                // old 1, X 0 and weight 0.5 give 0.5, stored as 128.
                float g = brightnessRemanenz.X * ColorDefiningBrightnessNormalized + oldColorDefiningBrightnessNormalized * (1 - ColorDefiningBrightnessNormalized);
                if (g < 0f) g = 0f;
                if (g > 1f) g = 1f;

                color[x][y] = (byte)Math.Round(g * ColorMax);
            }
        }
    }

}
