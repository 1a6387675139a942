using System.Collections.Generic;
using System.Windows.Forms;

namespace ZalraLix.UI
{
    /// <summary>
    /// A list view over a list of TItem.
    /// </summary>
    public class MyListView<TList, TItem> : ListView where TList : IList<TItem>
    {
    }
}
