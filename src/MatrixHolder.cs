/*
 * Holds a SlimDX matrix as a colour transform, with a getter and setter.
 */
using SlimDX;

internal struct MatrixHolder : IColorTransform
{
    public SlimDX.Matrix transformValue;
    public SlimDX.Matrix Transform { get { return transformValue; } }
    public void SetTransform(SlimDX.Matrix value) { transformValue = value; }
}
