/*
 * Base class for export checks. The public Fulfills wraps the data in FulfillArgs, runs the
 * subclass check and hands any info text the check collected back through the out parameter.
 */
namespace ZalraLix.Export.Requirements
{
    public abstract class Requirement
    {
        public bool Fulfills(ExportData data, out string optionalMessage)
        {
            var args = new FulfillArgs(data);
            var ret = Fulfills(args);
            optionalMessage = args.out_OptionalInfoText;
            return ret;
        }
        public abstract string Description
        {
            get;
        }
        protected abstract bool Fulfills(FulfillArgs args);
    }
}
