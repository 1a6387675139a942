namespace ZalraLix.Export.Requirements
{
    /// <summary>
    /// What a requirement checks, and where it can leave a message for the user.
    /// </summary>
    public class FulfillArgs
    {
        public FulfillArgs(ExportData data)
        {
            Data = data;
            out_OptionalInfoText = string.Empty;
            // Cues less than 1 ms apart count as simultaneous.
            TimeCompareSignificantDigitsAfterDecimalPoint = 3;
        }

        public ExportData Data { get; private set; }

        /// <summary>
        /// Extra text shown with the requirement's description when it is not fulfilled.
        /// </summary>
        public string out_OptionalInfoText;

        public int TimeCompareSignificantDigitsAfterDecimalPoint { get; private set; }
    }
}
