/*
 * Child clock derived from a parent ITimer: each reading is the parent's time minus startTime,
 * multiplied by Speed. For example, a parent at 10 with startTime 4 and Speed 2 reads 12.
 */
namespace SlimEngine
{
    public class Timer : ITimer
    {
        private ITimer parent;
        public float Speed { get; private set; }

        private double startTime;

        internal Timer(ITimer parent, double startTime, double speedRelativeToParent)
        {
            this.parent = parent;
            this.Speed = (float)speedRelativeToParent;
            this.startTime = startTime;
        }

        public void ChangeOffset(double delta)
        {
            // Moving the start back raises every later reading by delta times Speed.
            this.startTime -= delta;
        }

        public ITimer CreateChild(double timeSpeed, double startTime)
        {
            // The offset is chosen so that the new child reads startTime times timeSpeed at the
            // moment it is created.
            return new Timer(this,FrameTimestamp-startTime,timeSpeed);
        }

        public ITimer CreateChild()
        {
            return CreateChild(1, 0);
        }

        public double FrameTimestampExact
        {
            get { return (parent.FrameTimestamp - startTime) * Speed; }
        }

        public double FrameTimestamp
        {
            // The value is rounded to float precision and then returned as a double.
            get { return (float)FrameTimestampExact; }
        }

        public double FrameTime
        {
            // Only Speed scales the frame delta; startTime has no effect on it.
            get { return parent.FrameTime * Speed; }
        }

        public double CurrentTimeExact
        {
            get { return (parent.CurrentTimeExact - startTime) * Speed; }
        }
    }
}
