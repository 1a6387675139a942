/*
 * Selects one or two screens; Mode defaults to OneScreen.
 */
namespace ZalraLix
{
	public class MultiscreenSettings
	{
		public enum ModeEnum
		{
			OneScreen,
			TwoScreens
		}

		public ModeEnum Mode;

		public MultiscreenSettings()
		{
		}
	}
}
