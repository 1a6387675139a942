using System.Collections.Generic;
using ZalraLix.Export;

namespace ZalraLix
{
    /// <summary>
    /// The cue fires nothing and takes no channel.
    /// </summary>
    public class NoChannelExportMethod : CueExportMethod
    {
        public override void GetExportCues(Cue parentCue, float timeOffset, IList<ExportCue> list, ChannelAssignmentConverter conv)
        {
        }
    }
}
