/*
 * Editor panel for a Bengal effect node: once InitializeComponent has built the controls, the
 * constructor binds the color selector, both trackbars and the checkbox to properties of the node,
 * so edits write into it.
 */
using System.Windows.Forms;

namespace ZalraLix.UI.Effect_Editing
{
	public partial class BengalEditor : UserControl
	{
		public BengalEditor(ZalraLix.Effects.Bengal node)
		{
			InitializeComponent();

			burnColorSelector.ChangeDataBindingTo(node, "BengalPropertyBag");

			trackbarChants.ChangeBindingTo(node, "ChantCount");
			cboxStarMatches.ChangeBindingTo(node, "StarMatches");
			trackbarTimescale.ChangeBindingTo(node, "Timescale");
		}

		/// <summary>
		/// Disposes unmanaged resources
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
