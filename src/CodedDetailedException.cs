/// <summary>
/// Carries an integer code alongside the message and detail of DetailedException, readable through
/// GetCode.
/// </summary>
internal sealed class CodedDetailedException : DetailedException
{
    private int code;

    public CodedDetailedException(string message, string detail, int code)
        :
            base(message, detail)
    {
        this.code = code;
    }

    public int GetCode()
    {
        return code;
    }
}
