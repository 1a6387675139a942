/// <summary>
/// Export module of the "SEFI" firing system (see ModuleBase.CreateByName). It is locked: at
/// export every cue without a fixed channel gets the nearest firing module, then a pin on it.
/// </summary>
sealed class SefiExportModule : ModuleBase
{
	public SefiExportModule()
	{
		this.SetLocked(true);
	}

	public override int GetOrder()
	{
		return 32;
	}
}
