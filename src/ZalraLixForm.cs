using System;
using System.Windows.Forms;

/// <summary>
/// A window of the program that layouts fill: its tool strip container holds the main menu at
/// the top and the layout's panels in its content panel. The id names the window.
/// </summary>
internal abstract class ZalraLixForm : Form, IMainWindow
{
	private readonly string id;
	private bool isClosing;

	protected ZalraLixForm(string id)
	{
		this.id = id;
	}

	/// <summary>
	/// The container that frames the client area.
	/// </summary>
	protected abstract ToolStripContainer TSC { get; }

	public string ID
	{
		get { return id; }
	}

	/// <summary>
	/// Set once closing has begun and no FormClosing handler has cancelled it.
	/// </summary>
	public bool IsClosing
	{
		get { return isClosing; }
	}

	public Control ClientArea
	{
		get { return TSC.ContentPanel; }
	}

	/// <summary>
	/// Takes the layout's controls out of the client area. They are not disposed: the next layout
	/// places them again.
	/// </summary>
	public void ClearClientArea()
	{
		ClientArea.Controls.Clear();
	}

	/// <summary>
	/// Puts the menu at the top and makes it the form's menu, so the form handles its shortcuts.
	/// </summary>
	public void SetMainMenu(MenuStrip menu)
	{
		TSC.TopToolStripPanel.Controls.Add(menu);
		MainMenuStrip = menu;
	}

	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		base.OnFormClosing(e);
		isClosing = !e.Cancel;
	}
}
