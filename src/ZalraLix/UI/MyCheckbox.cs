using System;
using System.Windows.Forms;

namespace ZalraLix.UI
{
    /// <summary>
    /// A check box bound to a bool property: it shows the property's value and writes the user's
    /// changes back.
    /// </summary>
    public class MyCheckbox : CheckBox, IRefreshableControl
    {
        private ObjectDataBinding binding;

        /// <summary>
        /// Set while the box shows the bound value, so that showing it writes nothing back.
        /// </summary>
        private bool loading;

        public void ChangeBindingTo(object obj, string property)
        {
            binding = new ObjectDataBinding(property, obj);
            UpdateFromBinding();
        }

        void IRefreshableControl.UpdateFromBinding()
        {
            UpdateFromBinding();
        }

        private void UpdateFromBinding()
        {
            if (binding == null)
                return;
            loading = true;
            try
            {
                Checked = binding.GetValue<bool>();
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// The value is written before the CheckedChanged handlers run, so they see the model
        /// already changed.
        /// </summary>
        protected override void OnCheckedChanged(EventArgs e)
        {
            if (binding != null && !loading)
                binding.SetValue(Checked);
            base.OnCheckedChanged(e);
        }
    }
}
