namespace ZalraLix
{
    /// <summary>
    /// 9.81 is standard gravity in m/s². It is a double, so float code needs a cast.
    /// </summary>
    public struct ParticleEngineConstants
    {
        /// <summary>
        /// Gravitation constant
        /// </summary>
        public const double GRAVITY = 9.81;
    }
}
