internal sealed partial class GlareRenderer
{
    /// <summary>
    /// How the light reaching each smoke particle is measured: Heatmap draws the particles into a
    /// coverage map on the CPU, Billboard draws them on the GPU and reads the picture back.
    /// </summary>
    internal enum LightingMode
    {
        Heatmap,
        Billboard
    }
}
