/*
 * Base for planned events: subclasses decide in ShouldExecute whether to run, and Execute calls
 * the stored action, ignoring currentTime unless overridden.
 */
namespace ZalraLix
{
    public abstract class BaseEvent
    {
        protected EventPlanner.ActionDelegate action;

        protected BaseEvent(EventPlanner.ActionDelegate action)
        {
            this.action = action;
        }

        public virtual void Execute(float currentTime)
        {
            action();
        }

        public abstract bool ShouldExecute(float currentTime);
    }
}
