/// <summary>
/// Combines IStatefulItem and IRefreshable, with GetValue re-typed to return T.
/// </summary>
internal interface ValueEnumerator<T> : IStatefulItem, IRefreshable
{
	new T GetValue();
}
