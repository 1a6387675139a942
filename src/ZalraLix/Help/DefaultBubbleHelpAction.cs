/*
 * Base for balloon tips that may be shown a limited number of times. NrShown counts showings, and
 * ShouldShow allows a tip while that count stays below MaxNrShowings, which is 3 unless given.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraLix.Help
{

	public class DefaultBubbleHelpAction : HelpAction
	{
		protected int MaxNrShowings;

		public DefaultBubbleHelpAction(int nrShowings)
		{
			this.NrShown = 0;
			this.MaxNrShowings = nrShowings;
		}

		public DefaultBubbleHelpAction()
		{
			this.MaxNrShowings = 3;
		}

		public int NrShown { get; set; }

		public virtual bool ShouldShow()
		{
			return this.NrShown < this.MaxNrShowings;
		}

		protected void OnShown()
		{
			this.NrShown++;
		}

		protected static Point GetMiddlePoint(Control target)
		{
			Point wherePoint = target.GetMiddle();
			// Moves the point down by a quarter of the control's height, e.g. 25 pixels for a
			// 100-pixel control.
			wherePoint.Offset(new Point(0, target.Height/4));
			return wherePoint;
		}
	}
}
