namespace ZalraLixShared
{
    /// <summary>
    /// An action that takes one argument, e.g. a seek to a time or a command on a choreography.
    /// </summary>
    public interface ICommand<T>
    {
        void Execute(T value);
    }
}
