using System;
using System.Windows.Forms;

/// <summary>
/// An extra window, on another screen, that a layout places panels in. Its keys go to the handler
/// the layout manager sets, since the main menu is not on this window.
/// </summary>
internal sealed class ScreenForm : ZalraLixForm
{
	private readonly ToolStripContainer container = new ToolStripContainer();
	private Action<KeyEventArgs> keyHandler;

	public ScreenForm(string title)
		: base(title)
	{
		Text = title;
		KeyPreview = true;
		container.Dock = DockStyle.Fill;
		Controls.Add(container);
	}

	protected override ToolStripContainer TSC
	{
		get { return container; }
	}

	public void SetKeyHandler(Action<KeyEventArgs> handler)
	{
		keyHandler = handler;
	}

	/// <summary>
	/// The main window owns this one and lends it its icon.
	/// </summary>
	public void SetMainForm(MainForm mainForm)
	{
		Owner = mainForm;
		Icon = mainForm.Icon;
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		if (keyHandler != null)
		{
			keyHandler(e);
		}
	}
}
