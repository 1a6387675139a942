/// <summary>
/// Export module of the "GoOne 3D" firing system (see ModuleBase.CreateByName). It is locked: at
/// export every cue without a fixed channel gets the nearest firing module, then a pin on it.
/// </summary>
sealed class GoOne3DExportModule : ModuleBase
{
	public GoOne3DExportModule()
	{
		this.SetLocked(true);
	}

	public override int GetOrder()
	{
		return 32;
	}
}
