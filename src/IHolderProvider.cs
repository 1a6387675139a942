/// <summary>
/// Returns an IStatefulItem holder; SequenceBase narrows this to a ValueEnumerator.
/// </summary>
internal interface IHolderProvider
{
	IStatefulItem GetHolder();
}
