internal sealed partial class ParticleEmitter
{
    public sealed partial class ParticleDistanceComparer
    {
        /// <summary>
        /// Descending, the default, puts the farthest particles first, the order in which blended
        /// particles are drawn; FrontToBack puts the nearest first.
        /// </summary>
        public enum SortDirection
        {
            Descending,
            FrontToBack
        }
    }
}
