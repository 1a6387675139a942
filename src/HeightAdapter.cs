/// <summary>
/// A parameter set that hands out one given height determination.
/// </summary>
internal sealed class HeightAdapter : ParameterSet
{
	private readonly ZalraLix.IHeightDetermination heightDetermination;

	public HeightAdapter(ZalraLix.IHeightDetermination heightDetermination)
	{
		this.heightDetermination = heightDetermination;
	}

	public ZalraLix.IHeightDetermination GetHeightDetermination()
	{
		return heightDetermination;
	}
}
