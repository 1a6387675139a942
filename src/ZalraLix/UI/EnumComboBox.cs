using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using ZalraLixShared.Events;
using ZalraLix.UI.GenericUI;

namespace ZalraLix.UI
{
    /// <summary>
    /// A ComboBox where the items are always the values of an enum type.
    /// </summary>
    public class EnumComboBox : ComboBox, IUIHookable
    {
        /// <summary>
        /// Created by ChangeBindingTo; until then a selection change writes nothing back.
        /// </summary>
        private ObjectDataBinding binding;
        private Type type;

        private SingleSubscriber subscribeNotifyPropertyChanged;
        public UIHookManager HookManager { get; private set; }

        /// <summary>
        /// Cleared while the items are filled or the selection is set from code, so only user
        /// selections are written to the bound property.
        /// </summary>
        private bool fireEvents = true;

        private class Element
        {
            public object EnumValue;
            public string UIText;

            public override string ToString()
            {
                return UIText;
            }
        }

        public EnumComboBox()
        {
            HookManager = new ZalraLix.UI.GenericUI.UIHookManager();
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.subscribeNotifyPropertyChanged = new ZalraLixShared.Events.SingleSubscriber(this.inpc_PropertyChanged);
        }

        /// <summary>
        /// Hidden from designer serialization because FillItems rebuilds the items at runtime.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ObjectCollection Items { get { return base.Items; } }

        private IList<Element> elements = new List<Element>();


        /// <see cref="ComboBox.OnSelectedIndexChanged"/>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Writes the chosen enum value back to the bound property.
            if (fireEvents && binding != null && elements != null && SelectedValue != null)
            {
                binding.SetValue(this.SelectedValue);
            }

            base.OnSelectedIndexChanged(e);
        }


        /// <summary>
        /// Fills the <see cref="ComboBox.Items"/> property with the values of the enum type and creates readable names for them.
        /// </summary>
        /// <param name="enumType">The enumeration type from which the values should be taken.</param>
        protected void FillItems(Type enumType, bool dataSourceBinding)
        {
            elements.Clear();
            foreach (var en in Enum.GetValues(enumType))
            {
                elements.Add(new Element
                {
                    EnumValue = en,
                    UIText = GetUIText(en, enumType)
                });
            }

            fireEvents = false;
            if (dataSourceBinding)
            {
                DataSource = elements;
            }
            else
            {
                Items.Clear();
                Items.AddRange(elements.ToArray());
            }
            fireEvents = true;
        }



        /// <summary>
        /// Works similiar to bindings in XAML, telling this EnumComboBox that the underlying datasource has been changed and the UI should be synchronized.
        /// </summary>
        /// <param name="obj">The object to bind to.</param>
        /// <param name="property">The object's property to bind to.</param>
        /// <param name="type">The type of the enum.</param>
        public void ChangeBindingTo(object obj, string property, Type type)
        {
            // Replaces any earlier binding. The items are refilled for the new type before the
            // model value is shown, because SelectedValue looks up elements by index.
            binding = new ObjectDataBinding(property, obj);
            this.type = type;
            FillItems(type, false);
            UpdateUIFromModel();

            var npcobj = obj as INotifyPropertyChanged;
            // Only objects that implement INotifyPropertyChanged push model changes back to the
            // UI; other objects are read once, here.
            if (npcobj != null)
                subscribeNotifyPropertyChanged.SubscribeTo(npcobj);
         }

        private void UnsubscribeAll()
        {
            subscribeNotifyPropertyChanged.SubscribeTo(null);
        }

        private void UpdateUIFromModel()
        {
            var value = binding.GetValue();
            SelectedValue = value;
        }

        private void inpc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateUIFromModel();
        }

        /// <summary>
        /// Gets or sets the value that corresponds to the currently selected item. 
        /// When setting, it automatically locates the item with the right value.
        /// </summary>
        public new object SelectedValue
        {
            get
            {
                if (this.SelectedIndex < 0)
                    return null;
                else
                    return elements[this.SelectedIndex].EnumValue;
            }
            set
            {
                fireEvents = false;
                for (int i = 0; i < elements.Count; i++)
                {
                    // Compares values numerically, so any underlying type of the enum is accepted.
                    // A value that matches no element leaves the selection as it was.
                    if (Convert.ToDecimal(value) == Convert.ToDecimal(elements[i].EnumValue))
                    {
                        // Guards against elements being filled before Items has caught up.
                        if (this.Items.Count > i)
                            this.SelectedIndex = i;
                        break;
                    }
                }
                fireEvents = true;
            }
        }


        /// <summary>
        /// Uses the DescriptionAttribute text if there is one, otherwise the member name.
        /// </summary>
        private static string GetDisplayName(Enum en)
        {
            System.Type type = en.GetType();
            System.Reflection.MemberInfo[] memInfo = type.GetMember(en.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                    return ((System.ComponentModel.DescriptionAttribute)attrs[0]).Description;
            }
            return Enum.GetName(type, en);

        }
        /// <summary>
        /// Override to give localized or custom text; the base version shows the description or the
        /// name.
        /// </summary>
        protected virtual string GetUIText(object value, Type enumType)
        {
            return GetDisplayName((Enum)value);
        }

        /// <summary>
        /// Unsubscribes so the model does not keep a reference to a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UnsubscribeAll();
            base.Dispose(disposing);
        }
    }
}
