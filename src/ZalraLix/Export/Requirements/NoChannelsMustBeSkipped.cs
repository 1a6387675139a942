/*
 * Checks that the pins in use form a run with no gaps. It sorts the export cues by pin and fails
 * as soon as one pin exceeds the previous pin by more than one.
 */
using System.Linq;

namespace ZalraLix.Export.Requirements
{
    public class NoChannelsMustBeSkipped : Requirement
    {
        public override string Description
        {
            get { return L.Loc("No channels may be skipped: If two successive cues occur after each other the first cue pin needs to be N, the second N+1"); }
        }

        protected override bool Fulfills(FulfillArgs args)
        {
            // The lowest pin may have any value, and an empty sequence returns true.
            var pinSorted = args.Data.CuesAsExportCue.OrderBy(a => a.ChannelAsg.Pin);
            int lastPin = 0;
            bool first = true;
            foreach (var c in pinSorted)
            {
                if (first) first = false;
                else
                {
                    // Repeated pins pass because an equal value is never greater than lastPin+1;
                    // for example, pins 3, 4, 6 fail at 6, since 6 > 4+1.
                    if (c.ChannelAsg.Pin.IntRepresentation > lastPin+1)
                    {
                        return false;
                    }
                }
                lastPin = c.ChannelAsg.Pin.IntRepresentation;
            }
            return true;
        }
    }
}
