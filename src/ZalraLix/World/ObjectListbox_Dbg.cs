/*
 * Subclass of WorldObjectListbox that adds nothing beyond the base constructor.
 */
using System.Windows.Forms;

namespace ZalraLix.World
{
    public class ObjectListbox_Dbg : WorldObjectListbox
    {
        public ObjectListbox_Dbg()
            : base()
        {
        }
    }
}
