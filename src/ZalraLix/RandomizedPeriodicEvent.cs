using SlimEngine;

namespace ZalraLix
{
    /// <summary>
    /// A periodic event whose interval is drawn anew before each wait, evenly between interval -
    /// intervalVariation and interval + intervalVariation.
    /// </summary>
    public class RandomizedPeriodicEvent : PeriodicEvent
    {
        private readonly float baseInterval;
        private readonly float intervalVariation;

        public RandomizedPeriodicEvent(EventPlanner.ActionDelegate action, float interval, float intervalVariation)
            : base(action, interval)
        {
            this.baseInterval = interval;
            this.intervalVariation = intervalVariation;
            this.interval = NextInterval();
        }

        public override void Execute(float currentTime)
        {
            base.Execute(currentTime);
            this.interval = NextInterval();
        }

        private float NextInterval()
        {
            return baseInterval + MyRandom.GetFloat(-intervalVariation, intervalVariation);
        }
    }
}
