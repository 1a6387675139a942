using System.Collections.Generic;
using ZalraLix.Export;
using System.Xml.Serialization;

namespace ZalraLix
{
    /// <summary>
    /// How a cue becomes export cues: the firings it puts on channels. Stored with the cue in the
    /// show file.
    /// </summary>
    [XmlInclude(typeof(SingleChannelMethod))]
    [XmlInclude(typeof(NoChannelExportMethod))]
    [XmlInclude(typeof(ASExportMethod))]
    public abstract class CueExportMethod
    {
        /// <summary>
        /// Adds the export cues of parentCue to list; timeOffset is added to the cue's start time.
        /// </summary>
        public abstract void GetExportCues(Cue parentCue, float timeOffset, IList<ExportCue> list, ChannelAssignmentConverter conv);
    }
}
