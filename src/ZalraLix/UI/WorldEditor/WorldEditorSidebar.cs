using ZalraLix.UI.GenericUI;
using ZalraLix.World;

namespace ZalraLix.UI.WorldEditor
{
    /// <summary>
    /// The objects placed in the world being edited, added from the model library, and beside
    /// the list the placement of the selected one.
    /// </summary>
    public class WorldEditorSidebar : EditableListboxWithObjectEditor<WorldObjectListbox, WorldObjectInstance>
    {
        /// <summary>
        /// The list edits the world's own object list, so adding and removing change the world.
        /// </summary>
        public void ShowWorld(FWWorld world)
        {
            listEditor.ChangeBindingTo(world, "Objects");
        }

        /// <summary>
        /// The library that new objects are picked from.
        /// </summary>
        public void LoadModelLibrary(ModelLibrary library)
        {
            listEditor.Init(library);
        }
    }
}
