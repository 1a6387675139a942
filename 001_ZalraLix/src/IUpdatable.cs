/// <summary>
/// IsAttached reports whether Attach has been called on this object.
/// </summary>
internal interface IUpdatable
{
	void Attach(UnusedPlaceholder target);

	bool IsAttached();
}
