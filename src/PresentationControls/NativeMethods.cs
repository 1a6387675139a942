using System;

namespace PresentationControls
{
	/// <summary>
	/// Helpers for reading Windows message parameters; PopupComboBox.WndProc takes the notification code
	/// out of WM_COMMAND's wParam with HIWORD.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// The high 16 bits of the low 32 bits of n.
		/// </summary>
		internal static int HIWORD(IntPtr n)
		{
			return (unchecked((int)(long)n) >> 16) & 0xffff;
		}
	}
}
