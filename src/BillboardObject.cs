using System.Drawing;
using SlimDX;
using SlimEngine;
using ZalraLix.Graphics;

/// <summary>
/// A glow or flash drawn as a fading billboard that also lights its surroundings while it shines:
/// full brightness for the first half of its lifetime, then fading out while its size goes from
/// startSize to endSize.
/// </summary>
internal sealed class BillboardObject : FadingBillboard, RenderItem
{
    private readonly ScaledParticle light;

    public BillboardObject(ITimer timer, Billboard billboard, float startSize, float endSize, float lifetime,
        float brightness, Vector3 position, Matrix rotation, float alpha, Color color)
        : base(timer, billboard, startSize, endSize, lifetime, brightness * alpha, position, rotation)
    {
        BaseColor = color;
        light = new ScaledParticle(position, new Color4(color), brightness * alpha, lifetime, 0f, 0f,
            lifetime * 0.5f, lifetime, System.Math.Max(startSize, endSize));
    }

    public ScaledParticle Shape()
    {
        return light;
    }
}
