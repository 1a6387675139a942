/// <summary>
/// Export module of the "Litaliano" firing system (see ModuleBase.CreateByName). It is locked: at
/// export every cue without a fixed channel gets the nearest firing module, then a pin on it.
/// </summary>
sealed class LitalianoExportModule : ModuleBase
{
	public LitalianoExportModule()
	{
		this.SetLocked(true);
	}

	public override int GetOrder()
	{
		return 32;
	}
}
