/*
 * Holds a serializable time span in seconds, 10 by default.
 */
namespace ZalraLix
{
	[System.Serializable]
	public class InsertTimeModel
	{
		public InsertTimeModel()
		{
			TimeInSeconds = 10f;
		}

		public float TimeInSeconds { get; set; }
	}
}
