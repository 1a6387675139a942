/*
 * A drop-down list of fronts bound to one element's "Front" property. ChangeBindingTo fills the
 * items from the given list, creates a MyDataBinding on "Front" and selects that binding's current
 * value; choosing an item writes it back through the binding. It also listens to the element's
 * FrontChanged and rebuilds and reselects the list whenever that fires, first dropping the handler
 * from any previous element.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.UI
{
    public class FrontSelectionBox : ComboBox
    {
        MyDataBinding<Object> dataBinding;
        IFrontElement element;
        IList<Front> possibleFronts;

        public FrontSelectionBox()
            : base()
        {
            SelectedIndexChanged += new EventHandler(FrontSelectionBox_SelectedIndexChanged);
            // DropDownList lets the user only pick listed fronts, never type one.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        void FrontSelectionBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Before the first ChangeBindingTo there is no binding, so selection changes are not
            // written anywhere.
            if (dataBinding != null)
            {
                dataBinding.SetValue(SelectedItem);
            }
        }

        public void ChangeBindingTo(IFrontElement element, IList<Front> possibleFronts)
        {
            // The box follows the element's front when it is set elsewhere (the fronts tab), filled
            // again, as that tab may have added the front.
            if (this.element != null)
                this.element.FrontChanged -= LoadFront;
            this.element = element;
            this.possibleFronts = possibleFronts;
            element.FrontChanged += LoadFront;
            Items.Clear();

            foreach (Front f in possibleFronts)
            {
                Items.Add(f);
            }

            // A new binding is made on every call, so it always targets the current element.
            dataBinding = new MyDataBinding<object>("Front", element);

            // Setting SelectedItem can raise SelectedIndexChanged, which writes the same value
            // back through the new binding.
            SelectedItem = dataBinding.GetValue();
        }

        void LoadFront()
        {
            ChangeBindingTo(element, possibleFronts);
        }

    }
}
