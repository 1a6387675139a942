namespace ZalraLixShared
{
    /// <summary>
    /// The program's editions.
    /// </summary>
    public enum EditionEnum
    {
        TrialEdition = 0,
        Pro = 1,
        HotSpring96 = 2,
    }
}
