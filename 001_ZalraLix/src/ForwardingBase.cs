/// <summary>
/// Base for wrappers holding an inner item; subclasses reach it through inner.
/// </summary>
abstract class ForwardingBase : IWrappedItem
{
    protected readonly IWrappedItem inner;

    public bool dirty;

    public ForwardingBase(IWrappedItem inner) => this.inner = inner;
}
