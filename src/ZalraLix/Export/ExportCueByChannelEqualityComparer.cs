/*
 * Treats export cues as equal when their channel assignments use equal pins, so sets or groupings
 * collapse cues that share a pin.
 */
using System;
using System.Collections.Generic;

namespace ZalraLix.Export
{
    public class ExportCueByChannelEqualityComparer : IEqualityComparer<ExportCue>
    {
        public bool Equals(ExportCue x, ExportCue y)
        {
            return x.ChannelAsg.Pin.Equals(y.ChannelAsg.Pin);
        }

        public int GetHashCode(ExportCue obj)
        {
            // Pins that compare equal must share an IntRepresentation for hashing to stay
            // consistent.
            return obj.ChannelAsg.Pin.IntRepresentation.GetHashCode();
        }
    }
}
