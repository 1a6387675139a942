/*
 * Abstract base for particle sprite renderers that holds a bitmap and size fixed at construction;
 * subclasses supply per-emitter updates, distance computation from a particle snapshot pointer,
 * and per-particle drawing.
 */
using System.Drawing;
using SlimDX;
using SlimEngine;

abstract class SpriteBase {
    protected readonly Bitmap Texture;
    protected readonly Size Size;

    public abstract void Update(ParticleEmitter emitter);

    public abstract unsafe float ComputeDistance(ParticleEmitter emitter, BoundingSphere bounds, ParticleSnapshot* snapshot,
        Rectangle viewport, Camera camera);

    public abstract unsafe void
        DrawParticle(ParticleSnapshot* snapshot, ref Vector3 position, Vector4 color, Camera camera);

    protected SpriteBase(Bitmap texture, Size size) {
        Texture = texture;
        Size = size;
    }
}
