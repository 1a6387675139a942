/*
 * A locked filter module, ordered 32, that rejects a choreography failing CheckHasModules before
 * the base checks run.
 */
using ZalraLix;

sealed class ChoreographyFilterBox : ModuleBase
{
	public ChoreographyFilterBox()
	{
		this.SetLocked(true);
	}

	public override int GetOrder()
	{
		return 32;
	}

	internal override bool ValidateChoreography(Choreography choreography)
	{
		if (!this.CheckHasModules(choreography))
			return false;
		return base.ValidateChoreography(choreography);
	}
}
