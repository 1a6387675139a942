namespace ZalraLix.Export
{
    /// <summary>
    /// How ExportData.Create collects the cues of a show.
    /// </summary>
    public class ExportDataProcessing
    {
        /// <summary>
        /// When set, every cue gets the export method of the show's fire mode before it is
        /// collected, replacing a method chosen earlier.
        /// </summary>
        public readonly bool ResetExportMethods;

        public ExportDataProcessing(bool resetExportMethods)
        {
            ResetExportMethods = resetExportMethods;
        }
    }
}
