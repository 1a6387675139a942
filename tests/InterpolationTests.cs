using System;
using Xunit;
using ZalraLix.Interpolation;

public class InterpolationTests
{
    [Fact]
    public void CurveIsEvaluatedBetweenAndBeyondItsPoints()
    {
        var curve = new DataCollection<DataPoint>();
        curve.Add(0f, 0f);
        curve.Add(1f, 10f);
        curve.Add(3f, 20f);
        var interpolator = new LinearInterpolator<DataPoint>();

        Assert.Equal(5f, interpolator.Interpolate(curve, 0.5f));
        Assert.Equal(15f, interpolator.Interpolate(curve, 2f));
        Assert.Equal(25f, interpolator.Interpolate(curve, 4f));
        Assert.Equal(-10f, interpolator.Interpolate(curve, -1f));
        Assert.Equal(10f, curve.GetNearestY(1.01f, 0.1f));
    }

    [Fact]
    public void EmptyCurveAndMissingPointAreErrors()
    {
        var curve = new DataCollection<DataPoint>();
        Assert.Throws<ArgumentException>(() => new LinearInterpolator<DataPoint>().Interpolate(curve, 1f));
        Assert.Throws<InvalidOperationException>(() => curve.GetNearestY(1f, 0.1f));
    }
}
