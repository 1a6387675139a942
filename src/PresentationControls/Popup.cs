using System;
using System.Drawing;
using System.Windows.Forms;

namespace PresentationControls
{
	/// <summary>
	/// Drop-down window that hosts one control, for PopupComboBox. It opens below the control it
	/// is shown for, as wide as that control, and closes when the user clicks elsewhere.
	/// </summary>
	public class Popup : ToolStripDropDown
	{
		private readonly Control content;
		private readonly ToolStripControlHost host;

		/// <summary>
		/// When the popup last closed; PopupComboBox ignores a drop-down request right after it.
		/// </summary>
		public DateTime LastClosedTimeStamp { get; private set; }

		public Popup(Control content)
		{
			if (content == null)
			{
				throw new ArgumentNullException("content");
			}
			this.content = content;
			AutoSize = false;
			DoubleBuffered = true;
			ResizeRedraw = true;
			Padding = Padding.Empty;
			Margin = Padding.Empty;

			host = new ToolStripControlHost(content);
			host.AutoSize = false;
			host.Padding = Padding.Empty;
			host.Margin = Padding.Empty;
			Size = content.Size;
			Items.Add(host);
		}

		public void Show(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			Width = control.Width;
			Show(control, new Point(0, control.Height));
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (host != null)
			{
				host.Size = new Size(Width - Padding.Horizontal, Height - Padding.Vertical);
			}
		}

		protected override void OnOpened(EventArgs e)
		{
			content.Focus();
			base.OnOpened(e);
		}

		/// <summary>
		/// Taken on every hiding, whether the user clicked elsewhere or Hide was called.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (!Visible)
			{
				LastClosedTimeStamp = DateTime.Now;
			}
			base.OnVisibleChanged(e);
		}
	}
}
