/*
 * A ListBox whose entries are Item<T> wrappers that pair display text with a value. SelectedValue
 * reads and sets the selection by that value.
 */
using System.Windows.Forms;

namespace ZalraLix.UI {
    class GenericListBox<T> : ListBox where T: class {
        public void AddText(string uiText) {
            // The entry carries default(T), which is null because T is a class.
            this.Items.Add(new Item<T>(uiText, default(T)));
        }

        public void AddItem(string uiText, T value) {
            this.Items.Add(new Item<T>(uiText, value));
        }

        public void AddItem(T value) {
            this.Items.Add(new Item<T>(null, value));
        }

        internal void ClearItems() {
            this.Items.Clear();
        }

        public T SelectedValue {
            get {
                if (SelectedItem  == null)
                    return default(T);

                return ((Item<T>)SelectedItem).Value;
            }
            set {
                if (value == null) {
                    SelectedIndex = -1;
                }
                else {
                    foreach (object item in Items) {
                        // == on a class-constrained T compares references, so only the same object
                        // is selected. With no match, the selection stays as it was.
                        if (item is Item<T> && ((Item<T>)item).Value == value) { SelectedItem = item; break; }
                    }
                }
            }
        }
    }
}
