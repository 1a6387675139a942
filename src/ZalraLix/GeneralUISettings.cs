namespace ZalraLix
{
	/// <summary>
	/// Layout of the main window that is kept in the user settings: the active panel layout and
	/// whether the table view is shown.
	/// </summary>
	public class GeneralUISettings
	{
		public string ActiveLayoutInternalName;

		public bool TableViewShown;

		public GeneralUISettings()
		{
		}
	}
}
