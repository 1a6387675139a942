namespace ZalraLix
{
    /// <summary>
    /// Runs its action every interval seconds: first once the interval has passed since time 0,
    /// then each time the interval has passed since the last run.
    /// </summary>
    public class PeriodicEvent : BaseEvent
    {
        protected float interval;
        private float lastExecution;

        public PeriodicEvent(EventPlanner.ActionDelegate action, float interval)
            : base(action)
        {
            this.interval = interval;
        }

        public override bool ShouldExecute(float currentTime)
        {
            return currentTime >= lastExecution + interval;
        }

        public override void Execute(float currentTime)
        {
            base.Execute(currentTime);
            lastExecution = currentTime;
        }
    }
}
