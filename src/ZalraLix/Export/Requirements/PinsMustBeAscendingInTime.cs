/*
 * Groups the export cues by start time, with precision set by
 * TimeCompareSignificantDigitsAfterDecimalPoint. Groups are checked in the order GroupByFloat
 * yields them, and each group's lowest pin must not fall below the highest pin of the group before
 * it.
 */
using System.Linq;

namespace ZalraLix.Export.Requirements
{
    public class PinsMustBeAscendingInTime : Requirement
    {
        public override string Description
        {
            get { return L.Loc("If two cues are executed at the same time (max. 1msec delay) the pins must be ascending."); }
        }

        protected override bool Fulfills(FulfillArgs args)
        {
            var groupedByTime = args.Data.CuesAsExportCue.GroupByFloat(a => a.GlobalStartTime, args.TimeCompareSignificantDigitsAfterDecimalPoint);
            // Starting at int.MinValue lets the first group always pass.
            var maxPin = int.MinValue;
            foreach (var timeGroup in groupedByTime)
            {
                var minPinOfGroup = timeGroup.Min(a => a.ChannelAsg.Pin.IntRepresentation);
                var maxPinOfGroup = timeGroup.Max(a => a.ChannelAsg.Pin.IntRepresentation);
                // Equal values pass and pins within one group may be in any order; for example,
                // groups {2,5} then {4,7} fail because 4 < 5, while {2,5} then {5,7} pass.
                if (minPinOfGroup < maxPin)
                {
                    return false;
                }
                else
                {
                    maxPin = maxPinOfGroup;
                }
            }
            return true;
        }
    }
}
