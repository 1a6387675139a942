/// <summary>
/// Value holder with HasValue, an object-typed GetValue and Reset; ValueEnumerator re-types
/// GetValue.
/// </summary>
internal interface IStatefulItem
{
	bool HasValue();

	object GetValue();

	void Reset();
}
