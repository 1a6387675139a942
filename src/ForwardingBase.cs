/// <summary>
/// Base for wrappers holding an inner item; subclasses reach it through inner.
/// </summary>
abstract class ForwardingBase : IWrappedItem
{
    protected readonly IWrappedItem inner;

    public bool dirty;

    /// <summary>
    /// Set (dirty) once the first frames have gone through; the show clears it after handling that.
    /// </summary>
    public bool IsFirstFrame { get => dirty; set => dirty = value; }

    public ForwardingBase(IWrappedItem inner) => this.inner = inner;
}
