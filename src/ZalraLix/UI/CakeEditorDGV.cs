/*
 * A grid in which pressing Delete removes the current row when it is selected and is not the
 * new-row placeholder; the key is then handled as usual.
 */
using System.Windows.Forms;

namespace ZalraLix.UI
{
	public class CakeEditorDGV : DataGridView
	{
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Delete)
				if (CurrentRow != null && !CurrentRow.IsNewRow && CurrentRow.Selected)
					Rows.Remove(CurrentRow);

			return base.ProcessDialogKey(keyData);
		}
	}
}
