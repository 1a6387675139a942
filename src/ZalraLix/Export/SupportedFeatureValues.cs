namespace ZalraLix.Export
{
    /// <summary>
    /// Keys of the property bag that tell the export editors what the firing system supports.
    /// </summary>
    public static class SupportedFeatureValues
    {
        /// <summary>
        /// A bool: the firing system can set mortar angles.
        /// </summary>
        public const string Angular = "#angular";
    }
}
