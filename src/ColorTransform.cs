/*
 * Holds a tint color and a matrix that callers read and replace.
 */
using SlimDX;

struct ColorTransform : IColorTransform
{
    public Color4 Tint;

    Matrix transform;

    public Matrix Transform => transform;

    public void SetTransform(Matrix value) => transform = value;
}
