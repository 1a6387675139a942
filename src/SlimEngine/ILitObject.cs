using SlimDX;

namespace SlimEngine
{
    /// <summary>
    /// An object that light sources can be snapped onto.
    /// </summary>
    public interface ILitObject
    {
        /// <summary>
        /// A quick estimate of the object's point nearest to point, in world space; isInside tells
        /// whether point lies within the object's bounding volume.
        /// </summary>
        void GetNearestPointGuess(Vector3 point, out Vector3 nearestPoint, out bool isInside);
    }
}
