/// <summary>
/// Sealed exception whose constructor hands a message and separate details to the DetailedException
/// base.
/// </summary>
sealed class TextPair2 : DetailedException
{
    public TextPair2(string message, string details)
        : base(message, details)
    {

    }
}
