/*
 * Fixed-size dialog centered on its parent, without maximize or minimize buttons, closing on
 * Escape; KeyPreview lets the form see keys before focused children.
 */
using System.Windows.Forms;
using ZalraLixShared.UI;

namespace ZalraLix.UI
{
	public class ZalraLixPopup : Form
	{
		public ZalraLixPopup()
		{
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			KeyPreview = true;
			KeyDown += ZalraLixPopup_KeyDown;
		}

		void ZalraLixPopup_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Close();
			}
		}
	}
}
