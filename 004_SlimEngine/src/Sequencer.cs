namespace SlimEngine
{
    public class Sequencer
    {
        private ITimer timer;

        /// <summary>
        /// The timer is kept as given, and a null argument is not rejected here.
        /// </summary>
        public Sequencer(ITimer timer)
        {
            this.timer = timer;
        }


    }




}
