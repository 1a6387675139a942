using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.UI
{
    /// <summary>
    /// Drop-down that writes the chosen front back to the bound element's "Front" value.
    /// </summary>
    public class FrontSelectionBox : ComboBox
    {
        MyDataBinding<Object> dataBinding;

        public FrontSelectionBox()
            : base()
        {
            SelectedIndexChanged += new EventHandler(FrontSelectionBox_SelectedIndexChanged);
            // Only listed fronts can be chosen, no free text.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        void FrontSelectionBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (dataBinding != null)
            {
                dataBinding.SetValue(SelectedItem);
            }
        }

        public void ChangeBindingTo(IFrontElement element, IList<Front> possibleFronts)
        {
            Items.Clear();

            foreach (Front f in possibleFronts)
            {
                Items.Add(f);
            }

            dataBinding = new MyDataBinding<object>("Front", element);

            // Setting SelectedItem can raise SelectedIndexChanged, which writes the same value
            // back through the new binding.
            SelectedItem = dataBinding.GetValue();
        }

    }
}
