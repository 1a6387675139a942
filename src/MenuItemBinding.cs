/*
 * Ties a toolstrip item to a choreography command. A click runs the command on the choreography
 * that the options object supplies. Refresh enables the item only when the command can execute,
 * and it does not read the cue list passed to it.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Binds a menu item to a choreography command.
/// </summary>
internal sealed class MenuItemBinding
{
    private readonly ToolStripItem item;

    private readonly ChoreographyCommand command;

    private readonly CommandMenuOptions source;

    #region Existing Constructors and Methods.

    public MenuItemBinding(ChoreographyCommand command, ToolStripItem reflectingStrip, CommandMenuOptions specificCommand)
    {
        this.command = command;
        this.source = specificCommand;
        this.item = reflectingStrip;
        reflectingStrip.Click += OnClick;
    }

    private void OnClick(object sender, EventArgs e)
    {
        this.command.Execute(this.source.GetChoreography());
    }

    public void Refresh(CueList cues)
    {
        this.item.Enabled = this.command.CanExecute();
    }
    #endregion
}
