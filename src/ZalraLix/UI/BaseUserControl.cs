using System.Windows.Forms;

namespace ZalraLix.UI
{
	/// <summary>
	/// User control with a MyDispose hook that runs once, when the control is disposed, before the
	/// child controls go.
	/// </summary>
	public class BaseUserControl : UserControl
	{
		private bool myDisposeDone;

		/// <summary>
		/// Override to release what the control holds; overrides call the base.
		/// </summary>
		protected virtual void MyDispose()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !myDisposeDone)
			{
				myDisposeDone = true;
				MyDispose();
			}
			base.Dispose(disposing);
		}
	}
}
