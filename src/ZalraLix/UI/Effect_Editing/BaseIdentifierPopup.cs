using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using ZalraLix;

namespace ZalraLix.UI.Effect_Editing
{
	public partial class BaseIdentifierPopup : Form
	{
		private string label;
		private string defaultLoc;
		private IBaseLibraryNonGeneric library;

		private string additionalText = string.Empty;

		public BaseIdentifierPopup(string typeName, string defaultLocation, IBaseLibraryNonGeneric library)
		{
			this.library = library;
			this.label = typeName;
			this.defaultLoc = defaultLocation;
			InitializeComponent();
			updateText();
		}

		private BaseIdentifier id;
		/// <summary>
		/// Sets item to bind, and loads the details of that item if it exists
		/// </summary>
		public BaseIdentifier ID
		{
			get { return id; }
			set
			{
				// Bindings are cleared before new ones are added, so a replaced or null ID leaves
				// no stale binding to the previous item. A cleared binding can stay subscribed to
				// its box (Mono), so each is first kept from writing into the previous item.
				id = value;
				foreach (Binding binding in lbAuthor.DataBindings.Cast<Binding>().Concat(tbName.DataBindings.Cast<Binding>()))
					binding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
				lbAuthor.DataBindings.Clear();
				tbName.DataBindings.Clear();
				if (id != null)
				{
					lbAuthor.DataBindings.Add("Text", value, "Author");
					tbName.DataBindings.Add("Text", value, "Name");
				}
			}
		}

		/// <summary>
		/// Replaces the "%" symbol with the label name
		/// </summary>
		private void updateText()
		{
			lbAffix.Text = L.Loc("Enter the author name and specific name for this %\r\n" +
				"%s be saved in \"%\".").Replace("\"%\"", defaultLoc).Replace("%", label);
			// additionalText starts empty and is set only by the three-argument ShowDialog, so the
			// plain ShowDialog shows the base text alone.
			if (additionalText != string.Empty)
				lbAffix.Text += Environment.NewLine + additionalText;
		}

		/// <summary>
		/// Focuses on Author textbox when the window is shown
		/// </summary>
		private void formShown(object sender, EventArgs e)
		{
			lbAuthor.Focus();
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "allowExistingID")]
		public DialogResult ShowDialog(string titleText, string additionalInfo, bool allowExistingID)
		{
			this.Text = titleText;
			additionalText = additionalInfo;
			updateText();
			return ShowDialog();
		}

		protected virtual bool CanClose()
		{
			bool result = true;
			// A read-only match blocks closing outright, while a writable match asks the user
			// before it is overwritten.
			ILibraryItem other = library.FindBase(ID);
			if (other != null && other.ReadOnly)
			{
				Dialogs.ShowError(
					L.Loc("Facility named \"%1\" is read-only, and thus is not available for editing.").
						Replace("%1", label), null);
				result = false;
			}
			else
			{
				if (other != null)
					if (MessageBox.Show(
						L.Loc("A % named %1 already exists.").Replace("%1", ID.ToString()) +
						Environment.NewLine +
						L.Loc("This item will be overwritten. Do you wish to continue?"),
						L.Loc("A % named %1 already exists.").Replace("%1", label),
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question) == DialogResult.Yes)
						result = true;
					else result = false;
			}
			return result;
		}

		/// <summary>
		/// Checks that user-selected name is valid for saving
		/// Sets dialog result and closes
		/// </summary>
		private void onOK(object sender, EventArgs e)
		{
			bool closeForm = true;
			// ID is dereferenced without a null check, so ID must be set before OK is pressed.
			if (!ID.IsValid)
			{
				closeForm = false;
				Dialogs.ShowError(L.Loc("Name and Author fields must not be empty."), null);
			}
			else closeForm = CanClose();
			if (closeForm)
			{
				// The author name is remembered only when the dialog actually closes with OK.
				GlobalSettings.CurrentUserSettings.LastUsedAuthorName = ID.Author;
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Sets dialog result and closes
		/// </summary>
		private void onCancel(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// This handler is wired to tbName's KeyDown, so the text is rebuilt on every key press in
		/// the name box.
		/// </summary>
		private void onKeyUp(object sender, KeyEventArgs e)
		{
			updateText();
		}
	}
}
