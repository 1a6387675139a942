namespace SlimEngine
{
    /// <summary>
    /// The data held by one node of a spatial tree.
    /// </summary>
    public interface ITreeData
    {
        bool IsEmpty { get; }
        int Count { get; }
    }
}
