/*
 * Draws particles as a screen-aligned, alpha-blended billboard textured from the sprite bitmap,
 * and measures coverage by reading back an offscreen render target. Update clears that target to
 * white. ComputeDistance then copies the target into a system-memory surface and sums one byte per
 * pixel over the requested rectangle, so the sum reflects whatever was drawn into the target after
 * the clear. DrawParticle positions, scales and tints the one shared billboard for each particle
 * before rendering it.
 */
using SlimDX;
using SlimDX.Direct3D9;

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using SlimEngine;

sealed class BillboardSnapshot : SpriteBase {
    private RenderTarget rt_snapshot;
    private Surface rt_snapshot_srf;
    private Billboard billboard;
    private Renderer r;
    private Rectangle lastRect;

    public BillboardSnapshot(Renderer renderer, Bitmap spriteBitmap, GeometryFactory geomFactory, ResourcePool resPool, Size textureSize)
        : base(spriteBitmap, textureSize) {

            // Only square texture sizes are accepted: 64x64 passes, while 64x32 throws before any
            // resource is created.
            if (textureSize.Width != textureSize.Height) {
                throw new InvalidOperationException(ResourceStrings.DecodeString(-412335536));
            }
            r = renderer;

            AlphaBlendState blendState = new AlphaBlendState(true, Blend.SourceAlpha, Blend.InverseSourceAlpha);
            string texturePath = ResourceStrings.DecodeString(-412335578);
            // The bitmap is saved to a file and loaded back through the resource pool, so the
            // billboard's texture comes from that saved file.
            spriteBitmap.Save(texturePath);
            billboard = geomFactory.CreateBillboard(resPool.LoadTexture(texturePath, false), 1f, blendState);
            billboard.Alignment = BillboardAlignment.Screen;

            rt_snapshot = resPool.CreateRenderTarget(textureSize.Width, textureSize.Height, false, MultisampleType.None, 0, Usage.None, Pool.Default);
            // The system-memory surface matches the render target's size and format, which
            // GetRenderTargetData needs in order to copy the target into a lockable surface.
            rt_snapshot_srf = Surface.CreateOffscreenPlain(r.Device, textureSize.Width, textureSize.Height, rt_snapshot.Format, Pool.SystemMemory);
       }

    public override void Update(ParticleEmitter emitter) {
        rt_snapshot.ActivateAndClear(Color.White);
    }

    public override unsafe float ComputeDistance(ParticleEmitter emitter, BoundingSphere sphere, ParticleSnapshot* particle, Rectangle rect, Camera camera) {
        lastRect = rect;
        // The copy refreshes the whole surface, so the lock below reads the target's current
        // contents.
        r.Device.GetRenderTargetData(rt_snapshot.Surface, rt_snapshot_srf);

        DataRectangle data = rt_snapshot_srf.LockRectangle(rect, LockFlags.ReadOnly);
        if (data == null) {
            throw new InvalidOperationException(ResourceStrings.DecodeString(-412335417) + rect);
        }

        byte[] pixel = new byte[4];
        float sum = 0f;
        for (int x = 0; x < rect.Width; x++) {
            for (int y = 0; y < rect.Height; y++) {
                // Pitch is the byte length of one locked row and can exceed Width*4, so each pixel
                // sits at y*Pitch + x*4 from the locked rectangle's origin.
                data.Data.Seek(y * data.Pitch + x * 4, SeekOrigin.Begin);
                data.Data.Read(pixel, 0, 4);
                // Only the second byte of each 4-byte pixel is summed. A 2x2 rectangle whose bytes
                // are all 255 gives 4*255 = 1020, and an empty rectangle gives 0.
                sum += pixel[1];
            }
        }
        rt_snapshot_srf.UnlockRectangle();
        return sum;
    }

    public override unsafe void DrawParticle(ParticleSnapshot* particle, ref Vector3 position, Vector4 color, Camera camera) {
        billboard.BPosition = position;
        // The scale is uniform on all three axes and comes from the particle's size.
        billboard.Scaling = Matrix.Scaling(particle->size, particle->size, particle->size);
        billboard.BaseColor = color.ToColor4().ToColor();
        billboard.Render(r);
    }
}
