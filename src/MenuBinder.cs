using System;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Binds paste menu items to the editor. An item in a context menu pastes at the place where
/// the menu was opened, any other item at the mouse. The items are enabled while there are
/// copied cues to paste.
/// </summary>
internal sealed class MenuBinder
{
    private readonly Action<bool> paste;

    private readonly List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();

    private EditorHost editorHost;

    public MenuBinder(Action<bool> paste)
    {
        this.paste = paste;
    }

    public void Bind(ToolStripMenuItem item, EditorHost editorHost)
    {
        this.editorHost = editorHost;
        this.items.Add(item);
        item.Click += delegate
        {
            this.paste(item.Owner is ContextMenuStrip);
        };
    }

    /// <summary>
    /// Called on every selection change, and after copying.
    /// </summary>
    public void SetCues(CueList cues)
    {
        bool canPaste = this.editorHost != null && this.editorHost.CanPaste();
        foreach (ToolStripMenuItem item in this.items)
        {
            item.Enabled = canPaste;
        }
    }
}
