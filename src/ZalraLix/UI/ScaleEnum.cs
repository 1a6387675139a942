namespace ZalraLix.UI {
    /// <summary>
    /// How AdvancedTrackbar maps its value onto the slider: Linear spreads the range evenly, any
    /// other value uses a logarithmic mapping.
    /// </summary>
    public enum ScaleEnum {
        Linear = 0,
        Exponential2 = 1,

        // The flat decompiled files name the designer default (Linear) by these names.
        Zero = Linear,
        x1 = Linear,
        Unknown = Linear
    }
}
