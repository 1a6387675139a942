namespace ZalraLix
{
    /// <summary>
    /// Runs its action once, at the first check at or after startTime.
    /// </summary>
    public class SingleEvent : BaseEvent
    {
        private readonly float startTime;
        private bool executed;

        public SingleEvent(EventPlanner.ActionDelegate action, float startTime)
            : base(action)
        {
            this.startTime = startTime;
        }

        public override bool ShouldExecute(float currentTime)
        {
            return !executed && currentTime >= startTime;
        }

        public override void Execute(float currentTime)
        {
            base.Execute(currentTime);
            executed = true;
        }
    }
}
