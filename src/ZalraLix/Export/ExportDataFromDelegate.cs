namespace ZalraLix.Export
{
    /// <summary>
    /// An export column whose text comes from a delegate; without one every cell is empty.
    /// </summary>
    public class ExportDataFromDelegate : ExportColumn
    {
        private readonly CueValueGetter getter;

        internal ExportDataFromDelegate(CueValueGetter getter)
        {
            this.getter = getter;
        }

        protected ExportDataFromDelegate()
            : this(args => string.Empty)
        {
        }

        public string Evaluate(ExportCueToTextArgs args)
        {
            return getter(args);
        }
    }
}
