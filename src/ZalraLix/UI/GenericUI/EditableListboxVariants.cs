using System.Windows.Forms;

namespace ZalraLix.UI.GenericUI
{
	/// <summary>
	/// EditableListbox for item types that have a parameterless constructor; a subclass can
	/// override CreateNewItem to set up new items.
	/// </summary>
	public class EditableListboxWithNewConstraint<T> : EditableListbox<T> where T : class, new()
	{
	}

	/// <summary>
	/// A list editor on the left and, on the right, an AnythingEditor for the item selected in
	/// it; the editor is hidden while nothing is selected.
	/// </summary>
	public class EditableListboxWithObjectEditor<TEditor, T> : UserControl
		where TEditor : EditableListbox<T>, new()
		where T : class, new()
	{
		protected readonly TEditor listEditor;
		private readonly AnythingEditor objectEditor;
		private ZalraLixShared.GenericUI.MyPropertyBag propertyBag;

		public EditableListboxWithObjectEditor()
		{
			listEditor = new TEditor();
			listEditor.Dock = DockStyle.Left;
			objectEditor = new AnythingEditor();
			objectEditor.Dock = DockStyle.Fill;
			objectEditor.Visible = false;
			// The fill control is added first, so it takes the space the list leaves.
			Controls.Add(objectEditor);
			Controls.Add(listEditor);
			listEditor.SelectedItemChanged += OnSelectedItemChanged;
		}

		/// <summary>
		/// Lists the items of the object's list property, as the list editor does; the item editor
		/// gets the bag (the values its editors look up, such as "AllFronts").
		/// </summary>
		public void ChangeBindingTo(object obj, string listProperty, ZalraLixShared.GenericUI.MyPropertyBag propertyBag)
		{
			this.propertyBag = propertyBag;
			listEditor.ChangeBindingTo(obj, listProperty);
		}

		private void OnSelectedItemChanged(T item)
		{
			if (item != null)
			{
				objectEditor.ChangeBindingTo(item, string.Empty, propertyBag);
			}
			objectEditor.Visible = item != null;
		}
	}
}
