using System.Windows.Forms;

namespace ZalraLix.UI.GenericUI
{
	/// <summary>
	/// A user control that shows and edits one value of type T.
	/// </summary>
	public abstract class BindedUserControl<T> : UserControl
	{
		public abstract T Value { get; set; }
	}
}
