/// <summary>
/// Exposes a read-only SlimDX Matrix as the Transform of a colour transform.
/// </summary>
internal interface IColorTransform
{
	SlimDX.Matrix Transform { get; }
}
