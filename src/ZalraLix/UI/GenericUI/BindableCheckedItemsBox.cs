using System.ComponentModel;
using System.Windows.Forms;

namespace ZalraLix.UI.GenericUI
{
	/// <summary>
	/// Lists all possible items with a check mark for each item of the selected list; checking or
	/// unchecking an item adds it to or removes it from that list. Both lists are followed when
	/// they change.
	/// </summary>
	public class BindableCheckedItemsBox : CheckedListBox
	{
		private readonly IBindingList possibleItems;
		private readonly IBindingList selectedItems;

		/// <summary>
		/// Set while the box itself fills the list or edits the selection, so neither echoes back.
		/// </summary>
		private bool updating;

		public BindableCheckedItemsBox(IBindingList possibleItems, IBindingList selectedItems)
		{
			this.possibleItems = possibleItems;
			this.selectedItems = selectedItems;
			CheckOnClick = true;
			possibleItems.ListChanged += OnListChanged;
			selectedItems.ListChanged += OnListChanged;
			Rebuild();
		}

		private void Rebuild()
		{
			updating = true;
			BeginUpdate();
			Items.Clear();
			foreach (object item in possibleItems)
			{
				Items.Add(item, selectedItems.Contains(item));
			}
			EndUpdate();
			updating = false;
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (!updating)
			{
				Rebuild();
			}
		}

		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			base.OnItemCheck(ice);
			if (updating)
			{
				return;
			}
			object item = Items[ice.Index];
			updating = true;
			try
			{
				if (ice.NewValue == CheckState.Checked)
				{
					if (!selectedItems.Contains(item))
					{
						selectedItems.Add(item);
					}
				}
				else
				{
					selectedItems.Remove(item);
				}
			}
			finally
			{
				updating = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				possibleItems.ListChanged -= OnListChanged;
				selectedItems.ListChanged -= OnListChanged;
			}
			base.Dispose(disposing);
		}
	}
}
