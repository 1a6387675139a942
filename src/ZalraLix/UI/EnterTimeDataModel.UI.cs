/*
 * A model for a single time entry, shown as an auto-focused text box that selects its content on
 * entry.
 */
using System.Windows.Forms;
using ZalraLix.UI.GenericUI;

namespace ZalraLix.UI
{
    public class EnterTimeDataModel
    {
        [TimeViaTextbox]
        [AutofocusHere]
        [Ld("Time")]
        [Textbox(AutoSelectOnEnter = true)]
        public string Time { get { return _time; } set { _time = value; } }
        string _time;

        public EnterTimeDataModel()
        {
        }
    }
}
