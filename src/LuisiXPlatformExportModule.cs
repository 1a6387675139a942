/// <summary>
/// Export module of the "LuisiXPlatform" firing system (see ModuleBase.CreateByName). It is locked: at
/// export every cue without a fixed channel gets the nearest firing module, then a pin on it.
/// </summary>
sealed class LuisiXPlatformExportModule : ModuleBase
{
	public LuisiXPlatformExportModule()
	{
		this.SetLocked(true);
	}

	public override int GetOrder()
	{
		return 32;
	}
}
