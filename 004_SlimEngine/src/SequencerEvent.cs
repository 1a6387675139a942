namespace SlimEngine
{
    /// <summary>
    /// This type has no members yet, so an instance carries no event data.
    /// </summary>
    class SequencerEvent
    {

    }
}
