/*
 * Declares bloom and particle render modes, and a graphics object contract with a settable
 * position and a read-only radius.
 */
using SlimDX;

namespace ZalraLix.Graphics
{
    public enum BloomMode
    {
        OneOne = 0,
        ScreenAlpha = 1,
    }

    public interface IGraphicsObject
    {
        Vector3 Position { get; set; }
        float Radius { get; }
    }

    public enum ParticleRenderMode
    {
        ZSorting = 0,
        StateSorting = 1,
    }
}
