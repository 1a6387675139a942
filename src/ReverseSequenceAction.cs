using ZalraLix;

/// <summary>
/// Reverses the selected auto sequences: start and end change places, so the shots fire the
/// other way round and the timing curve turns around too.
/// </summary>
internal sealed class ReverseSequenceAction : AutoSequenceAction
{
    public ReverseSequenceAction()
    {
    }

    protected override void Apply(AutoSequence a)
    {
        a.SwapBounds();
    }
}
