/*
 * Lists the three particle tail styles: simple, advanced and realistic.
 */
namespace ZalraLix.ParticleEngine
{
    public enum TailStyle
    {
        Simple,
        Advanced,
        Realistic,
    }
}
