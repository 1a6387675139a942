/*
 * Shows a delayed tip about editing timeline cues below the middle of the target panel, at most
 * three times as counted by the base class.
 */
namespace ZalraLix.Help
{
	using System.Windows.Forms;

	public class AfterInserting3DEditableCue : DefaultBubbleHelpAction
	{
		public AfterInserting3DEditableCue()
		{
		}

		internal void ShowInsertingTip(Control targetPanel)
		{
			if(ShouldShow())
			{
				ShowInfoBubble(L.Loc("You can edit a cue by double clicking it on the timeline."),
						L.Loc("You can drag the red marker to change the description and time at the same time."),
						targetPanel, GetMiddlePoint(targetPanel), 2000);
				OnShown();
			}
		}
	}
}
