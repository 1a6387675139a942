using System.Linq;

namespace ZalraLix.Export.Requirements
{
    /// <summary>
    /// A lowest or highest module or pin number the firing system accepts. Unassigned modules and
    /// pins pass; MustHaveModulesAndChannelsRequirement is there for those. When a cue fails, the
    /// message names the first such cue and its channel.
    /// </summary>
    public abstract class ChannelNumberLimit : RequirementOfChannels
    {
        protected ChannelNumberLimit(int limit)
        {
            Limit = limit;
        }

        public int Limit { get; private set; }

        internal abstract bool Accepts(ChannelAssignment assignment);

        protected override bool Fulfills(FulfillArgs args)
        {
            ExportCue failing = args.Data.CuesSorted.FirstOrDefault(c => !Accepts(c.ChannelAsg));
            if (failing == null)
                return true;
            args.out_OptionalInfoText += failing + " (" + failing.FullAddress + ")";
            return false;
        }
    }
}
