namespace ZalraLix.Effect_Simulation
{
    /// <summary>
    /// The show in which effects are simulated away from the timeline, e.g. to render their
    /// thumbnails.
    /// </summary>
    internal sealed class SimulationContext
    {
        private readonly FireworkShow show;

        public SimulationContext(FireworkShow show)
        {
            this.show = show;
        }

        public FireworkShow Show
        {
            get { return show; }
        }
    }
}
