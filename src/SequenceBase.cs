/// <summary>
/// Generic holder provider whose GetHolder hides the base one and returns a
/// ValueEnumerator&lt;T&gt;.
/// </summary>
internal interface SequenceBase<T> : IHolderProvider
{
	new ValueEnumerator<T> GetHolder();
}
