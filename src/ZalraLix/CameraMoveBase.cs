using System.Diagnostics.Contracts;
using System.Linq;
using ZalraLix.Effects;

namespace ZalraLix
{
    /// <summary>
    /// This class is the base class for changing the camera. Other classes will use CameraMove to move the camera
    /// from one position to the next.
    /// </summary>
    public abstract class CameraMoveBase : Cue
    {
        /// <summary>
        /// Shows the camera for a point in time relative to this cue's StartTime, blending toward
        /// next where the cue supports it.
        /// </summary>
        abstract internal void ApplyBlended(global::SceneRenderer2 gH, float time, CameraMoveBase next);

        /// <summary>
        /// Calls the overridable GenericName, so a derived class must return a title without
        /// relying on its own constructor.
        /// </summary>
        public CameraMoveBase() { Title = GenericName; }


        public override string Description { get { return string.Empty; } }


        public override void GetAllPositionedElements(Cue3DCollection collection, bool ignoreSubchoreographyCues) { }

        /// <summary>
        /// Both ends are inclusive, so at a shared boundary the earlier cue in the sorted list
        /// wins.
        /// </summary>
        internal bool IsActiveAt(float time) { return time >= StartTime && time <= EndTime; }

        internal override void SeekToEnd(Choreography choreo) { choreo.PlaybackPosition = EndTime; }


        /// <summary>
        /// This class doesn't use effects, so nothing is used.
        /// </summary>
        public override int GetNrUsed(EffectIdentifier id) { return 0; }
    }
}
