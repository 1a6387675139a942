/// <summary>
/// Export module of the "NLDV3" firing system (see ModuleBase.CreateByName). It is locked: at
/// export every cue without a fixed channel gets the nearest firing module, then a pin on it.
/// </summary>
sealed class CapacityProvider : ModuleBase
{
	public CapacityProvider()
	{
		this.SetLocked(true);
	}

	public override int GetOrder()
	{
		return 32;
	}
}
