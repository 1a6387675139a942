using System;

/// <summary>
/// Rounds values to the nearest multiple of a fixed step.
/// Negative values are treated as zero.
/// </summary>
internal sealed class SnapQuantizer : IEffect
{
    /// <summary>
    /// The granularity of the snap.
    /// </summary>
    public readonly double step;

    #region Existing Constructors and Methods.

    public SnapQuantizer(double p)
    {
        // A negative step is rejected when the quantizer is built.
        if (p < 0.0)
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.DecodeString(-412315407));
        }

        this.step = p;
    }

    public override float Quantize(float a)
    {
        // Negative input is clamped to zero before snapping.
        if (a < 0.0)
        {
            a = 0.0F;
        }

        var inverse = 1d / this.step;
        var b = Math.Ceiling(a * inverse) * this.step;
        var c = Math.Floor(a * inverse) * this.step;
        // Example with step 0.5 and input 1.3: the candidates are 1.5 and 1.0, and 1.5 is closer.
        // An exact tie such as 1.25 returns the lower value, 1.0.
        if (Math.Abs(a - b) < Math.Abs(a - c))
        {
            return (float)b;
        }

        return (float)c;
    }
    #endregion
}
