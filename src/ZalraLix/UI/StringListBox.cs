namespace ZalraLix.UI {
    /// <summary>
    /// A list box of strings.
    /// </summary>
    class StringListBox : GenericListBox<string> {
        /// <summary>
        /// Unlike the base, strings are compared by value, so an equal string from elsewhere
        /// selects its entry. A string not in the list leaves the selection unchanged.
        /// </summary>
        public new string SelectedValue {
            get { return base.SelectedValue; }
            set {
                if (value == null) {
                    SelectedIndex = -1;
                    return;
                }
                foreach (object item in Items) {
                    if (item is Item<string> && ((Item<string>)item).Value == value) { SelectedItem = item; break; }
                }
            }
        }
    }
}
