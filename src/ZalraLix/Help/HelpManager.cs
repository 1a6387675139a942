/*
 * Owns one instance of each help tip so callers share a single showing count per tip; the
 * properties are settable so the instances can be swapped.
 */
namespace ZalraLix.Help
{
	public class HelpManager
	{
		public HelpManager()
		{
			AfterToolboxSelection = new AfterToolboxSelection();
			this.PlayButtonTip = new PlayButtonTip();
			this.AfterInserting3DCue = new AfterInserting3DEditableCue();
			this.YouCanAlsoDragFronts = new YouCanAlsoDragTheLinesIn3DView();
		}

		public AfterToolboxSelection AfterToolboxSelection { get; set; }

        public PlayButtonTip PlayButtonTip { get; set; }

        public AfterInserting3DEditableCue AfterInserting3DCue { get; set; }

        public YouCanAlsoDragTheLinesIn3DView YouCanAlsoDragFronts { get; set; }
	}
}
