/// <summary>
/// A frame task for UpdateList: OnFrame runs once a frame, and TicksRemaining reports whether the
/// task wants further frames; once it reports false the list drops it.
/// </summary>
internal interface IUpdatable
{
	void OnFrame(UnusedPlaceholder target);

	bool TicksRemaining();
}
