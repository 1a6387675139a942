namespace SlimEngine
{
    /// <summary>
    /// The application that Framework runs: Init once, Frame whenever the message queue is empty,
    /// Terminate at the end.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Returns false to end the run before the main form is shown.
        /// </summary>
        bool Init();

        void Frame();

        void Terminate();
    }

    /// <summary>
    /// Marks an object that draws frames for the engine.
    /// </summary>
    public interface IFrameHandler
    {
    }
}
