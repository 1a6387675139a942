namespace ZalraLixShared
{
    /// <summary>
    /// Memory figures taken when an error happened; they go with the error report.
    /// </summary>
    public class MemoryStats
    {
    }
}
