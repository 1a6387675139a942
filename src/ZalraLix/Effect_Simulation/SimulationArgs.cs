/*
 * Carries per-frame simulation input: local time, frame duration, the parent's position, velocity
 * and rotation, a ground flag, and options for the explosion launch.
 */
using ZalraLix.Effect_Simulation;
using SlimDX;
using ZalraLix.UI;

namespace ZalraLix.Effect_Simulation
{
    public struct SimulationArgs
    {
        public float LocalTime;
        public float FrameDuration;

        public Vector3 ParentPosition;
        public Vector3 ParentVelocity;
        public Matrix ParentRotationMatrix;

        public bool IsOnGround;
        public bool Launch_Explosion_SavePosition;
        public float Launch_ExplosionTimeOverride;
    }

}
