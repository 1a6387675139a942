namespace SlimEngine
{
    /// <summary>
    /// Raised by the Sequencer when playback starts (IsStart) or stops.
    /// </summary>
    public class SequencerEvent
    {
        public readonly bool IsStart;

        public SequencerEvent(bool isStart)
        {
            IsStart = isStart;
        }
    }
}
