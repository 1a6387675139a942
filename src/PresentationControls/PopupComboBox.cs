/*
 * Replaces a ComboBox's native item list with a Popup built from an arbitrary control assigned to
 * DropDownControl. The native list is shrunk to one pixel, and its list-related members are hidden
 * from the designer and from code completion. WndProc swallows the native drop-down notification
 * and answers it by showing the popup instead. Until DropDownControl is set, ShowDropDown,
 * HideDropDown and that notification do nothing. DropDownShown and DropDownHidden are raised right
 * after the popup is shown or hidden.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;
using System.ComponentModel;
using PresentationControls;

namespace PresentationControls
{
	[ToolboxBitmap(typeof(ComboBox)), ToolboxItem(true), ToolboxItemFilter("System.Windows.Forms"),
	Description("Displays an editable text box with a drop-down list of permitted values.")]
	public class PopupComboBox : ComboBox
	{

		/// <summary>
		/// IntegralHeight is turned off so the native list can keep its one-pixel height instead of
		/// snapping to whole items.
		/// </summary>
		public PopupComboBox() {
			InitializeComponent();
			// Avoid drop down in item list.
			base.DropDownHeight = base.DropDownWidth = 1;
			base.IntegralHeight = false;
		}

        /// <summary>
        /// Each new member here forwards to the base but is hidden from the property grid and code
        /// completion, and is never written into designer code.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int DropDownWidth
        {
            get { return base.DropDownWidth; }
            set { base.DropDownWidth = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int DropDownHeight
        {
            get { return base.DropDownHeight; }
            set
            {
                dropDown.Height = value;
                base.DropDownHeight = value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool IntegralHeight
        {
            get { return base.IntegralHeight; }
            set { base.IntegralHeight = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ComboBox.ObjectCollection Items
        {
            get { return base.Items; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int ItemHeight
        {
            get { return base.ItemHeight; }
            set { base.ItemHeight = value; }
        }
		

		public event Action DropDownShown;

        public event Action DropDownHidden;

		public Control DropDownControl
		{
			get { return dropDownControl; }
			set
			{
				// Assigning the same control again is a no-op; a different control gets a newly
				// created Popup.
				if (dropDownControl == value) return;
				dropDownControl = value;
				dropDown = new Popup(value);
			}
		}

		/// <summary>
		/// Raises DropDownShown only after the popup has been shown.
		/// </summary>
		public void ShowDropDown()
		{
			if (dropDown != null)
			{
				dropDown.Show(this);
                OnDropDownShown();
			}
		}
		public void HideDropDown()
		{
			if (dropDown != null)
			{
				dropDown.Hide();
                OnDropDownHidden();
			}
		}
		
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref Message m)
		{
			// Reflected WM_COMMAND carrying CBN_DROPDOWN.
			if (m.Msg == 0x2111 && NativeMethods.HIWORD(m.WParam) == 7)
			{

				// Ignore drop down if it is opened by unintentional click.
				if (dropDown == null) return;
				// Example: if the popup closed 200 ms ago, the drop-down request is dropped; if it
				// closed 600 ms ago, the popup is shown.
				TimeSpan time = DateTime.Now.Subtract(dropDown.LastClosedTimeStamp);

				if (time.TotalMilliseconds > 500)
				{
					// BeginInvoke defers the show until this message has been handled; returning
					// without calling base.WndProc keeps the native list from opening in either
					// case.
					this.BeginInvoke(new MethodInvoker(this.ShowDropDown));
				}
				return;
			}
			base.WndProc(ref m);
		}

		protected virtual void OnDropDownShown()
		{
			if (DropDownShown != null)
				DropDownShown();
		}

        protected virtual void OnDropDownHidden()
        {
            if (DropDownHidden != null) DropDownHidden();
        }

		/// <summary>
		/// The popup is disposed together with the designer container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
				if (dropDown != null) dropDown.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// PopupComboBox
			// 
			this.ResumeLayout(false);

		}
		#endregion

		protected Popup dropDown;
		Control dropDownControl;
		private System.ComponentModel.IContainer components;
	}
}
