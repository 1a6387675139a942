/*
 * Two export requirements. The first passes only when every cue in CuesSorted has both a module
 * and a pin assigned, and an empty cue set passes. The second class is abstract and supplies only
 * a description, so any subclass must implement Fulfills itself.
 */
using System.Linq;

namespace ZalraLix.Export.Requirements
{
    public class MustHaveModulesAndChannelsRequirement : Requirement
    {
        public override string Description
        {
            get { return L.Loc("For export to the E-Match solutions software it is required that all cues have an assigned module and channel."); }
        }

        protected override bool Fulfills(FulfillArgs args)
        {
            return args.Data.CuesSorted.All(a => a.ChannelAsg.Module.IsAssigned && a.ChannelAsg.Pin.IsAssigned);
        }
    }

    public abstract class MustHaveOnlyOneMusicWhichStartsAtZero : Requirement
    {

        public override string Description
        {
            get { return L.Loc("Just one music cue that must start at time zero must be present."); }
        }
    }
}
