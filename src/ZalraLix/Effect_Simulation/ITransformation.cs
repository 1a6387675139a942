/*
 * Exposes a read-only position and rotation matrix describing a placement.
 */
using SlimDX;

namespace ZalraLix.Effect_Simulation
{
    public interface ITransformation
    {
        Vector3 Position { get; }
        Matrix RotationMatrix { get; }
    }
}
