/*
 * Provides a combo box that lists the entries of a BindingList and keeps one property of a bound
 * object in step with the selection. Each entry is an Item pairing display text with a value. The
 * box rebuilds its entries whenever the list changes and writes the selected value back through
 * ObjectDataBinding on every selection change.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace ZalraLix.UI {
    public struct Item<ValueType> {
        public string UIText { get; private set; }
        public ValueType Value { get; set; }
        public Item(string uiText, ValueType value)
            : this() {
            UIText = uiText;
            Value = value;
        }
        /// <summary>
        /// Falls back to the value's own text only when no label was given; with neither label nor
        /// value it returns the empty or null label.
        /// </summary>
        public override string ToString() {
            if (string.IsNullOrEmpty(UIText) && Value!=null) return Value.ToString();
            return UIText;
        }
    }

    public class GenericComboBox<T>:ComboBox where T:class {
        public GenericComboBox() {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
        public ObjectDataBinding Binding { get; private set; }
        public BindingList<T> PossibleValues { get; private set; }
        public T BoundObject { get; private set; }
        public string BoundProperty { get; private set; }
        /// <summary>
        /// Moves the list-change subscription from the old list to the new one before rebuilding;
        /// Binding stays null during the rebuild so clearing and refilling items writes nothing
        /// back.
        /// </summary>
        public void ChangeBindingTo(T obj, string property, BindingList<T> possibleValues) {
            Binding = null;
            if (PossibleValues != null)
                PossibleValues.ListChanged -= new System.ComponentModel.ListChangedEventHandler(PossibleValues_ListChanged);
            PossibleValues = possibleValues;
            if (PossibleValues != null)
                PossibleValues.ListChanged += new System.ComponentModel.ListChangedEventHandler(PossibleValues_ListChanged);
            Rebuild();
            if (obj != null) {
                Binding = new ObjectDataBinding(property, obj);
                SelectedItem = Binding.GetValue<T>();
            }

        }

        /// <summary>
        /// Binding is detached while entries are rebuilt, so selection changes caused by clearing
        /// don't overwrite the bound property; afterwards the bound value is selected again.
        /// </summary>
        private void PossibleValues_ListChanged(object sender, ListChangedEventArgs e) {
            var binding = Binding;
            Binding = null;
            Rebuild();
            Binding = binding;
            if (Binding != null) SelectedItem = Binding.GetValue<T>();
        }

        private void Rebuild() {
            ClearItems();
            if (PossibleValues == null) return;
            foreach (var i in PossibleValues) {
                AddItem(i.ToString(), i);
            }
        }

        /// <summary>
        /// Writes the selection back to the bound property; while Binding is null, changes only
        /// affect the control.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e) {
            if (Binding != null) Binding.SetValue(SelectedItem);
            base.OnSelectedIndexChanged(e);
        }

        public new void AddText(string uiText) {
            Items.Add(new Item<T>(uiText, default(T)));
        }
        public new void AddItem(string uiText, T value) {
            Items.Add(new Item<T>(uiText, value));
        }
        public new void AddItem(T value) {
            Items.Add(new Item<T>(null, value));
        }
        internal new void ClearItems() {
            Items.Clear();
        }
        /// <summary>
        /// Hides the base property to work in values instead of Item wrappers; entries added with
        /// AddText read back as null.
        /// </summary>
        public T SelectedItem {
            get {
                if (base.SelectedItem == null) return default(T);
                return ((Item<T>)base.SelectedItem).Value;
            }
            set {
                // Null clears the selection; a value not found among the entries leaves the
                // current selection unchanged.
                if (value == null) {
                    base.SelectedIndex = -1;
                    return;
                }
                foreach (var i in Items) {
                    if (i is Item<T>) {
                        // Comparison is by reference, since T is only constrained to class, so an
                        // equal but distinct object won't be matched.
                        if (((Item<T>)i).Value == value) {
                            base.SelectedItem = i;
                            return;
                        }
                    }
                }
            }
        }
    }
}
