namespace ZalraLix
{
	/// <summary>
	/// Tells the height of the ground (terrain or scenery) below a point of the XZ plane.
	/// </summary>
	public interface IHeightDetermination
	{
		float GetHeight(float x, float z);
	}
}
