/*
 * Shows a delayed tip at the centre of the play button, without the downward offset the other tips
 * use, as often as the base class allows.
 */
namespace ZalraLix.Help
{
	public class PlayButtonTip : DefaultBubbleHelpAction
	{
		public PlayButtonTip()
		{
		}

        internal void ShowPlayButtonTip(ToggleImageButton playButton)
        {
            if (ShouldShow())
            {
                ShowInfoBubble(L.Loc("Hit the play button"), L.Loc("Restart playback from the beginning by hitting the play button."),
                        playButton, (playButton.GetMiddle()), 1000);
                OnShown();
            }
        }
	}
}
