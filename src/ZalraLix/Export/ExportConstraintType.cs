namespace ZalraLix.Export
{
    /// <summary>
    /// Export constraints that depend on what the firing system supports.
    /// </summary>
    public enum ExportConstraintType
    {
        Angle = 0,
    }
}
