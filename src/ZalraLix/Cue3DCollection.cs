using System.Collections.Generic;
using System.Linq;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix
{
    /// <summary>
    /// Collects a list of cue units (ICue3D = has 3d model to display).
    /// </summary>
    /// <remarks>
    /// To create this list, call <code>choreography.GetAllPositionedElements()</code>.
    /// Be careful when changing this list, as changes will be reflected to the cues in the choreography.
    /// You should call <code>.ToList()</code> to copy this list to a new list first.
    /// </remarks>
    public class Cue3DCollection : List<ICue3D>
    {
        /// <summary>
        /// Items are the cues' own ICue3D objects, so changing them changes the cues in the
        /// choreography.
        /// </summary>
        public Cue3DCollection()
            : base()
        {
        }
    }
}
