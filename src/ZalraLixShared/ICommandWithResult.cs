namespace ZalraLixShared
{
    /// <summary>
    /// An action that produces a value, e.g. a dialog that returns the user's choice.
    /// </summary>
    public interface ICommandWithResult<T>
    {
        T Execute();
    }
}
