namespace SlimEngine
{
    /// <summary>
    /// A clock read once per frame. Times are in seconds; children run relative to their parent.
    /// </summary>
    public interface ITimer
    {
        /// <summary>
        /// The time at the start of the current frame.
        /// </summary>
        double FrameTimestamp { get; }

        /// <summary>
        /// The time that passed between the previous frame and this one.
        /// </summary>
        double FrameTime { get; }

        /// <summary>
        /// The time right now, read anew on every call.
        /// </summary>
        double CurrentTimeExact { get; }

        /// <summary>
        /// How fast this timer runs compared with its parent.
        /// </summary>
        float Speed { get; }

        ITimer CreateChild();

        /// <summary>
        /// A child running at timeSpeed that reads startTime now.
        /// </summary>
        ITimer CreateChild(double timeSpeed, double startTime);
    }
}
