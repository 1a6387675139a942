/*
 * An EditableListbox specialized to Front items, with no members of its own.
 */
using System.Windows.Forms;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.UI {
    class FrontListbox : EditableListbox<Front> {
    }
}
