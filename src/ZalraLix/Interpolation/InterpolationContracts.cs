/*
 * Defines a settable X/Y data point and an interpolator that returns a value at x from a
 * collection of such points.
 */
namespace ZalraLix.Interpolation
{
    public interface IDataPoint
    {
        float X { get; set; }
        float Y { get; set; }
    }

    public interface Interpolator<T> where T : IDataPoint, new()
    {
        float Interpolate(DataCollection<T> col, float x);
    }
}
