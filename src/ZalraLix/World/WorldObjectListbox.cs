/*
 * Editable list of placed WorldObjectInstance items backed by a BindingList. Creating a new item
 * opens ModelLibraryForm and wraps the chosen model in a new instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalraLix.World
{
    public class WorldObjectListbox : UI.EditableListbox<WorldObjectInstance>
    {
        protected ModelLibrary lib;

        public WorldObjectListbox()
            : base()
        {
            this.List = new BindingList<WorldObjectInstance>();
        }

        public void Init (ModelLibrary lib)
        {
            this.lib = lib;
        }

        public override WorldObjectInstance CreateNewItem()
        {
            // Once three items exist and the activation key is not accepted, a help dialog about
            // the limited version is shown and no item is created.
            if (this.List.Count >= 3 && !ActivationForm.IsKeyAccepted(MainForm.errorLogText))
            {
                SystemActions.ShowHelpDialog(SystemActions.HelpKind.LimitedVersion);
                return null;
            }

            using (var f = new ModelLibraryForm ())
            {
                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                   // Offset correction is switched on, so GetTransformation first shifts the model
                   // by its XZ offset from center.
                   return new Func<WorldObjectInstance>(()=>
                        {
                            var ret = new WorldObjectInstance(f.SelectedItem);
                            ret.ActivateOffsetCorrection = true;
                            return ret;
                        })();
                }
            }
            // Null is also returned when the dialog closes without OK.
            return null;
        }
    }
}
