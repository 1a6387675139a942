using System.Collections.Generic;
using ZalraLix.Export;

namespace ZalraLix
{
    /// <summary>
    /// The cue fires once, on its own channel.
    /// </summary>
    public class SingleChannelMethod : CueExportMethod
    {
        public override void GetExportCues(Cue parentCue, float timeOffset, IList<ExportCue> list, ChannelAssignmentConverter conv)
        {
            list.Add(new SingleExportCue(parentCue, timeOffset, conv));
        }
    }
}
