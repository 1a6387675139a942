/// <summary>
/// Declares a single parameterless Refresh; ValueEnumerator inherits it alongside IStatefulItem.
/// </summary>
internal interface IRefreshable
{
	void Refresh();
}
