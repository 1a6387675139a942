/// <summary>
/// Chooses between showing a popup and using a separate screen.
/// </summary>
internal enum PopupMode
{
	Popup = 0,
	SeparateScreen = 1,
}
