/*
 * Shows a short-delay tip about dragging the lines in the 3D view below the middle of the target
 * control. Each showing is counted, so the tip stops after the base limit of three.
 */
namespace ZalraLix.Help
{
	using System.Windows.Forms;

	public class YouCanAlsoDragTheLinesIn3DView : DefaultBubbleHelpAction
	{
		public YouCanAlsoDragTheLinesIn3DView()
		{
		}

        internal void ShowDragTip(Control targetCtrl)
        {
            if (ShouldShow())
            {
                ShowInfoBubble(L.Loc("You can also drag the lines in the 3D view"),
                               L.Loc("Drag the rocket lines (bright and white) up or down to change the height when the cue is played."),
                               targetCtrl, DefaultBubbleHelpAction.GetMiddlePoint(targetCtrl), 300);
                OnShown();
            }
        }
	}
}
