namespace SlimEngine
{
    /// <summary>
    /// Point-sprite render states. The Renderer compares the whole struct to skip unchanged
    /// settings.
    /// </summary>
    public struct PointSpriteState : State
    {
        /// <summary>
        /// True if point sprites are enabled.
        /// </summary>
        public bool Enabled;

        /// <summary>
        /// True if point sprites are scaled by the transformation matrices.
        /// </summary>
        public bool Scale;

        /// <summary>
        /// The size of the point.
        /// </summary>
        public float PointSize;

        /// <summary>
        /// The minimum point size.
        /// </summary>
        public float PointSizeMin;
        
        /// <summary>
        /// The maximum point size.
        /// </summary>
        public float PointSizeMax;

        /// <summary>
        /// Distance attenuation factors, only sent to the device when Scale is true. All three
        /// default to 1.
        /// </summary>
        public float PointScaleA;
        public float PointScaleB;
        public float PointScaleC;

        /// <summary>
        /// Constructs a new PointSpriteState with the given enabled flag.
        /// </summary>
        /// <param name="enabled"></param>
        public PointSpriteState(bool enabled)
        {
            this.Enabled = enabled;
            this.Scale = false;

            // Size 1 clamped to the range 1..64 by default; the device may cap the maximum lower.
            this.PointSize = 1f;
            this.PointSizeMin = 1f;
            this.PointSizeMax = 64f;

            PointScaleA = PointScaleB = PointScaleC = 1f;
        }
        
        /// <summary>
        /// Exact float comparison, so values that differ by rounding count as different and trigger
        /// a device update.
        /// </summary>
        public bool Equals(PointSpriteState b)
        {
            bool result = this.Enabled == b.Enabled
                    && this.Scale == b.Scale
                    && this.PointSize == b.PointSize
                    && this.PointSizeMin == b.PointSizeMin
                    && this.PointSizeMax == b.PointSizeMax
                    && this.PointScaleA == b.PointScaleA
                    && this.PointScaleB == b.PointScaleB
                    && this.PointScaleC == b.PointScaleC;

            return result;
        }

        /// <summary>
        /// Mutable static field; assigning it changes the shared preset.
        /// </summary>
        public static PointSpriteState None = new PointSpriteState(false);
    }
}
