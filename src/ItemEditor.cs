/*
 * Edits a library item through a clone: SetItem keeps the original and works on a
 * filename-preserving copy, which GetWorkingItem returns and saving writes. Saved subscribers
 * receive every new clone, including the one made after a successful save, which turns the saved
 * state into the new baseline. PromptSaveChanges offers to save only when the XML of the original
 * and the clone differ. Subscriber lists are changed through compare-exchange loops.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI.Effect_Editing;

class ItemEditor<T> : IDisposable
	where T : ILibraryItem, IFileSerializable, new() {
	private T originalItem;
	private T currentItem;

	private LibraryBase<T> library;
	private BaseIdentifierPopup idPopup;
	private bool ownsIdPopup = true;

	private string itemTypeDescription;

	public ItemEditor(LibraryBase<T> library, string itemTypeDescription, BaseIdentifierPopup idPopup, bool ownsIdPopup) {
		this.library = library;
		this.itemTypeDescription = itemTypeDescription;
		this.idPopup = idPopup;
		this.ownsIdPopup = ownsIdPopup;
	}

	public T GetWorkingItem() {
		return currentItem;
	}

	public void SetItem(T item) {
		originalItem = item;
		// Create 
		currentItem = SerializeHelper.CloneWithFilename(item);

		// The subclass hook runs before the saved handlers, so they see the clone after any
		// adjustment.
		OnItemCloned(item, currentItem);
		// The local copy keeps a concurrent unsubscribe from emptying the field between the null
		// check and the call.
		Action<T> handler = savedDelegate;
		if (handler != null) {
			handler(currentItem);
		}
	}

	private Action<T> savedDelegate;
	public void SubscribeSaved(Action<T> d) {
		Action<T> prevHandler;
		Action<T> newValue;
		// If another thread changed savedDelegate after it was read, CompareExchange returns a
		// different value and the combine is retried.
		do {
			prevHandler = savedDelegate;
			newValue = (Action<T>)Delegate.Combine(prevHandler, d);
		} while (prevHandler != Interlocked.CompareExchange<Action<T>>(ref savedDelegate, newValue, prevHandler));
	}
	public void UnsubscribeSaved(Action<T> d) {
		Action<T> prevHandler;
		Action<T> newValue;
		do {
			prevHandler = savedDelegate;
			newValue = (Action<T>)Delegate.Remove(prevHandler, d);
		} while (prevHandler != Interlocked.CompareExchange<Action<T>>(ref savedDelegate, newValue, prevHandler));
	}

	protected virtual void OnItemCloned(T item, T clone) {
	}

	private Action refreshDataDelegate;
	public void SubscribeChanged(Action handler) {
		Action prevHandler;
		Action newHandler;
		do {
			prevHandler = refreshDataDelegate;
			newHandler = (Action)Delegate.Combine(prevHandler, handler);
		} while (prevHandler != Interlocked.CompareExchange<Action>(ref refreshDataDelegate, newHandler, prevHandler));
	}
	public void UnsubscribeChanged(Action handler) {
		Action prevHandler;
		Action newHandler;
		do {
			prevHandler = refreshDataDelegate;
			newHandler = (Action)Delegate.Remove(prevHandler, handler);
		} while (prevHandler != Interlocked.CompareExchange<Action>(ref refreshDataDelegate, newHandler, prevHandler));
	}
	public void RaiseChanged() {
		// Calls every changed subscriber, and does nothing when there are none.
		if (refreshDataDelegate != null) {
			refreshDataDelegate();
		}
	}

	#region IDisposable Members

	public void Dispose() {
		// The identifier popup is disposed only when this editor was given ownership of it.
		if (this.ownsIdPopup && this.idPopup != null) {
			this.idPopup.Dispose();
		}
	}

	#endregion

	internal void SaveItem(bool allowOverwrite) {
		// An invalid identifier must be filled in through the popup first; cancelling returns
		// without saving.
		if (!currentItem.BaseID.IsValid) {
			// Pre-fills the author with the name last used, as the default for the dialog; set
			// before the popup binds the identifier, whose boxes show the values it has then.
			currentItem.BaseID.Author = GlobalSettings.CurrentUserSettings.LastUsedAuthorName;
			idPopup.ID = currentItem.BaseID;
			string format = L.Loc(ResourceStrings.DecodeString(-412333754));
			if (idPopup.ShowDialog(GUIExtensionMethods.MyFormat(format, new object[] { itemTypeDescription }), string.Empty, allowOverwrite) == DialogResult.OK) {
				RaiseChanged();
			} else {
				return;
			}
		}
		try {
			// Adding, writing and then SetItem run in this order, so the re-clone makes the saved
			// item the new baseline for PromptSaveChanges.
			library.AddOrOverwrite(currentItem);
			library.SaveDefault(currentItem, false);
			SetItem(GetWorkingItem());
		} catch (InvalidOperationException ex) {
			Dialogs.ShowException(L.Loc(ResourceStrings.DecodeString(-412333734)) + currentItem.FileName, ex);
		} catch (IOException) {
			Dialogs.ShowError(L.Loc(ResourceStrings.DecodeString(-412333719)) + currentItem.FileName, null);
		} catch (Exception ex) {
			Dialogs.ShowException(L.Loc(ResourceStrings.DecodeString(-412297774)) + ResourceStrings.DecodeString(-412302727) + currentItem.FileName, ex);
		}
	}

	internal virtual void PromptSaveChanges() {
		// Short-circuit: the question is asked only when the XML differs, and Yes saves without
		// allowing overwrite.
		if (!SerializeHelper.XMLCodeEquals(originalItem, currentItem)
			&& MessageBox.Show(L.Loc(ResourceStrings.DecodeString(-412333709)).Replace(ResourceStrings.DecodeString(-412289195), itemTypeDescription),
				currentItem.BaseID.ToString(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
			SaveItem(false);
		}
	}
}
