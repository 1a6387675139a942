/// <summary>
/// Parameter set that yields an IHeightDetermination through GetHeightDetermination.
/// </summary>
internal interface ParameterSet
{
	ZalraLix.IHeightDetermination GetHeightDetermination();
}
