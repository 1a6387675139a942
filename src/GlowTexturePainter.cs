/*
 * Paints a white radial glow into a texture. Alpha is full near the center and fades linearly to
 * zero toward the edges. It is computed for one quadrant and mirrored into the other three,
 * between BeginDraw and EndDraw.
 */
using System;
using System.Drawing;
using SlimDX.Direct3D9;
using ZalraLix;
using ZalraLix.Effects;
using SlimEngine;

class GlowTexturePainter
{

    public static void Paint(MemoryTexture texture, float colorFactor)
    {

        int width = texture.Width;
        int height = texture.Height;

        int centerX = width / 2;
        int centerY = height / 2;

        texture.BeginDraw();
        // Only one quadrant is iterated. If width or height is below 2, the loop bound is zero,
        // nothing is written, and the division by a zero centerX or centerY is never reached.
        for (int x = 0; x < width / 2; x++)
        {
            for (int y = 0; y < height / 2; y++)
            {
                //small squares around center have max. alpha 1
                var Qx = (float)Math.Abs(centerX - x) / (float)centerX;//0 en centrum; 1 rand
                var Qy = (float)Math.Abs(centerY - y) / (float)centerY;//0 en centrum; 1 rand
                var Qm = (float)Math.Sqrt(Qx * Qx + Qy * Qy);//0 en centrum; 1 rand
                // Qm is the normalized distance from the center, and doubling 1 - Qm keeps alpha
                // saturated out to half that distance. Qm 0 gives 510, clamped to 255; Qm 0.5
                // gives 255; Qm 0.75 gives 127; Qm 1 or more, as in the corners, gives 0.
                float h = (1.0f - Qm) * 2;
                int alpha = (int)(h * 255);
                if (alpha < 0)
                {
                    alpha = 0;
                }
                else if (alpha > 255)
                {
                    alpha = 255;
                }
                Color c = Color.FromArgb(alpha, 255, 255, 255);
                // The same color is written to the pixel and to its mirror images across both
                // center lines, so the glow is symmetric.
                texture.SetPixel(x, y, ref c); // top right
                texture.SetPixel(width - 1 - x, y, ref c); // top left
                texture.SetPixel(x, height - 1 - y, ref c); // bottom right
                texture.SetPixel(width - 1 - x, height - 1 - y, ref c); // bottom left
            }

        }
        texture.EndDraw();
    }
}
