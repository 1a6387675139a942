/*
 * Gives an object a velocity vector that can be read and set.
 */
using SlimDX;

namespace ZalraLix
{
    interface IVelocityObject
    {
        Vector3 Velocity { get; set; }
    }
}
