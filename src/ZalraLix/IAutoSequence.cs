namespace ZalraLix
{
    /// <summary>
    /// Marks cues that generate their own sub-cues (steppers and batteries).
    /// </summary>
    public interface IAutoSequence
    {
    }
}
