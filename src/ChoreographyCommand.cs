/*
 * Base for editor commands that act on the selected cues. SetCues stores the selection and
 * refreshes every bound menu item. Subclasses decide in CanExecute whether the selection fits and
 * act on it in Execute, which does nothing by default.
 */
using ZalraLix;
using ZalraLixShared;
using System.Collections.Generic;
using System.Windows.Forms;

internal abstract class ChoreographyCommand : ICommand<Choreography>
{
    protected ChoreographyCommand()
    {
    }

    public abstract bool CanExecute();

    public void SetCues(CueList cues)
    {
        // The selection stays null until SetCues first runs, and subclasses read it in CanExecute
        // and Execute.
        this.selection = cues;
        foreach (MenuItemBinding binding in this.menuBindings)
        {
            binding.Refresh(cues);
        }
    }

    public virtual void Execute(Choreography chor)
    {
    }

    internal void AddMenuItem(ToolStripMenuItem item, CommandMenuOptions options)
    {
        this.menuBindings.Add(new MenuItemBinding(this, item, options));
    }

    /// <summary>
    /// Runs the command from the menu item on the choreography that the editor holds.
    /// </summary>
    public void Bind(ToolStripMenuItem item, EditorHost editorHost)
    {
        // The binding gets menu options built from the editor host, and it is kept so that later
        // SetCues calls refresh it.
        AddMenuItem(item, new CommandMenuOptions(editorHost));
    }

    protected CueList selection;

    private readonly List<MenuItemBinding> menuBindings = new List<MenuItemBinding>();
}
