/// <summary>
/// Export module of the "Christmas Concerto" and "Wireless" firing systems (see
/// ModuleBase.CreateByName). It is locked: at export every cue without a fixed channel gets the
/// nearest firing module, then a pin on it.
/// </summary>
sealed class ChristmasConcertoExportModule : ModuleBase
{
	public ChristmasConcertoExportModule()
	{
		this.SetLocked(true);
	}

	public override int GetOrder()
	{
		return 32;
	}
}
