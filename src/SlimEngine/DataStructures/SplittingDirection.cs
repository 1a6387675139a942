/*
 * Enumerates three axis values, X, Y and Z, with underlying values 0, 1 and 2.
 */
namespace SlimEngine.DataStructures
{
    public enum SplittingDirection
    {
        X,
        Y,
        Z
    }
}
