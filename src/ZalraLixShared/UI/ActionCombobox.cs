using System;
using System.Windows.Forms;

namespace ZalraLixShared.UI
{
    /// <summary>
    /// A Combobox that executes an action depending on which item is selected ("File", "Edit", "Help" look for example).
    /// </summary>
    public class ActionCombobox : ComboBox
    {
        /// <summary>
        /// The list always keeps a placeholder item at index 0 that shows DefaultText and has no
        /// action.
        /// </summary>
        public ActionCombobox()
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;

            Items.Add(new ItemWrapper("", null));
            SelectedIndex = 0;
        }

        public string DefaultText
        {
            get { return ((ItemWrapper)Items[0]).UIText; }
            // Replacing item 0 leaves the added actions in place.
            set { Items[0] = new ItemWrapper(value, null); }
        }

        public void AddAction(string UIText, Action action)
        {
            Items.Add(new ItemWrapper(UIText, action));
        }

        /// <summary>
        /// Runs the chosen action, then jumps back to index 0. Setting SelectedIndex re-enters this
        /// method with the placeholder, whose null action stops the recursion.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            var wrapper = SelectedItem as ItemWrapper;
            if (wrapper.action != null)
                wrapper.action();

            SelectedIndex = 0; // because the first one is the DefaultText ("File", "Edit" or "Help")
            base.OnSelectedIndexChanged(e);
        }

        private class ItemWrapper
        {
            public readonly string UIText;
            public readonly Action action;

            public ItemWrapper(string uIText, Action action)
            {
                this.action = action;
                this.UIText = uIText;
            }

            public override string ToString()
            {
                return UIText;
            }
        }
    }
}
