using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalraLix.UI
{
    /// <summary>
    /// A textbox bound to a property: typing writes the text to the property, and the property's
    /// value is shown through TextConverter when one is set.
    /// </summary>
    public class MyTextbox : TextBox, IRefreshableControl
    {
        private ObjectDataBinding binding;

        /// <summary>
        /// Set while the text is filled from the binding, so that it is not written back.
        /// </summary>
        private bool loading;

        /// <summary>
        /// Turns the bound value's text into the text shown, for example a placeholder for an empty
        /// value. Null shows the value's text unchanged.
        /// </summary>
        public Func<string, string> TextConverter { get; set; }

        /// <summary>
        /// Called after each text update, to colour or style the box by its value.
        /// </summary>
        public Action<MyTextbox> StylizeCallback { get; set; }

        /// <summary>
        /// When set, leaving the box after typing shows the bound value through TextConverter
        /// again.
        /// </summary>
        public bool CallConverterAfterManualEntry { get; set; }

        public void ChangeBindingTo(object obj, string property)
        {
            binding = new ObjectDataBinding(property, obj);
            UpdateTextFromBinding();
        }

        /// <summary>
        /// The bound value as text, without TextConverter; empty when unbound or null.
        /// </summary>
        public string GetTextFromBinding()
        {
            if (binding == null)
                return string.Empty;
            object value = binding.GetValue();
            if (value == null)
                return string.Empty;
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToString(value);
        }

        public void UpdateTextFromBinding()
        {
            loading = true;
            try
            {
                string text = GetTextFromBinding();
                Text = TextConverter == null ? text : TextConverter(text);
            }
            finally
            {
                loading = false;
            }
            Stylize();
        }

        void IRefreshableControl.UpdateFromBinding()
        {
            UpdateTextFromBinding();
        }

        /// <summary>
        /// The typed text is written before the TextChanged handlers run. For a property that is
        /// not a string, text that does not convert is not written.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (binding != null && !loading)
            {
                WriteText();
                Stylize();
            }
            base.OnTextChanged(e);
        }

        private void WriteText()
        {
            Type type = binding.PropertyType;
            if (type == typeof(string) || type == typeof(object))
            {
                binding.SetValue(Text);
                return;
            }
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            object value;
            try
            {
                value = converter.ConvertFromString(Text);
            }
            catch (Exception ex)
            {
                if (ex is FormatException || ex is NotSupportedException || ex.InnerException is FormatException)
                    return;
                throw;
            }
            binding.SetValue(value);
        }

        protected override void OnLeave(EventArgs e)
        {
            if (CallConverterAfterManualEntry && binding != null)
                UpdateTextFromBinding();
            base.OnLeave(e);
        }

        private void Stylize()
        {
            if (StylizeCallback != null)
                StylizeCallback(this);
        }
    }
}
