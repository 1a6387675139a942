/*
 * Lets the user pick a shell diameter preset from an enum combo and writes it to a bound object
 * property as a ShellSizeOverride, raising AnyValueChanged before that write and ValueChanged
 * after it.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace ZalraLix.UI.Effect_Editing
{
    /// <summary>
    /// Steuerelement zur Auswahl einer Hülsen-Größe
    /// </summary>
    public partial class ShellSizeSelector : UserControl
    {
        public ShellSizeSelector()
        {
            InitializeComponent();
            comboSize.SelectedIndexChanged += delegate
            {
                if (this.AnyValueChanged != null) AnyValueChanged();
                if (data != null) data.SetValue(new ZalraLix.ShellSizeOverride((ZalraLix.ShellSizeOverride.DiameterEnum)comboSize.SelectedValue));
                ValueChanged.Fire();
            };
        }
        public event Action ValueChanged;
        public event Action AnyValueChanged;

        ObjectDataBinding data;
        public void ChangeBindingTo(object obj, string property)
        {
            // A null object drops the binding, so later selections only raise the events.
            if (obj == null) data = null;
            else data = new ObjectDataBinding(property, obj);
            // Setting SelectedValue can raise SelectedIndexChanged, which writes a new
            // ShellSizeOverride back to the property.
            if (data != null) comboSize.SelectedValue = data.GetValue<ZalraLix.ShellSizeOverride>().DiameterPreset;
        }
    }

    public class ShellSizeSelectorCB : EnumComboBox
    {
        public ShellSizeSelectorCB()
            : base()
        {
            FillItems(typeof(ZalraLix.ShellSizeOverride.DiameterEnum), false);
        }
        protected override string GetUIText(object value, Type enumType)
        {
            // Strips "Hülse" and appends the unit, so a base text "Hülse 50" becomes " 50 mm" with
            // the leading space kept.
            return base.GetUIText(value, enumType).Replace("Hülse","") + " mm";
        }
    }
}
