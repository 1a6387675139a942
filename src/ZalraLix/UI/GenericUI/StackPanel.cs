using System;
using System.Windows.Forms;

namespace ZalraLix.UI.GenericUI
{
	/// <summary>
	/// Panel that lays its controls out top to bottom in the order they were added.
	/// </summary>
	public class StackPanel : FlowLayoutPanel
	{
		public StackPanel()
		{
			FlowDirection = FlowDirection.TopDown;
			WrapContents = false;
		}

		/// <summary>
		/// Makes the panel exactly as tall as its laid-out controls.
		/// </summary>
		public void SetOptimalVerticalHeight()
		{
			PerformLayout();
			int bottom = 0;
			foreach (Control control in Controls)
			{
				bottom = Math.Max(bottom, control.Bottom + control.Margin.Bottom);
			}
			Height = bottom + Padding.Bottom;
		}
	}
}
