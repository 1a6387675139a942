/*
 * Quantizes a value by rounding to the configured decimals, 0 by default; with 2, 1.237 becomes
 * 1.24. Decimals must lie in 0 to 15 or Math.Round throws.
 */
using System;
using SlimDX;
using ZalraLix.Choreography_Data_Model;

sealed class RoundingFilter : IEffect
{
    public readonly int decimals;

    public RoundingFilter(int r)
    {  
        this.decimals = r;
    }

    public RoundingFilter()
        : this(0)
    {
    }

    public override float Quantize(float a)
    {
        return (float)Math.Round(a, decimals);
    }
}
