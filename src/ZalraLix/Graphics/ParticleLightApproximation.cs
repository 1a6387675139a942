using SlimDX;
using ZalraLix.ParticleEngine;

namespace ZalraLix.Graphics
{
    /// <summary>
    /// approximation of the density-distribution a particle creates
    /// </summary>
    public struct ParticleLightApproximation
    {
        /// <summary>
        /// info about the particle
        /// </summary>
        public LightInfo Info;
        /// <summary>
        /// A and B describe the linear approximation of the magnitude-gradient
        /// magnitude = A + B * distance
        /// A and B also include the brightness of the particle
        /// </summary>
        public float A, B;
        /// <summary>
        /// C describes the gradient-direction-changes
        /// if C == 0, the gradient is alligned orthogonally to the direction vector to the particle
        /// if C != 0 the gradient is aligned parallel to the direction-vector
        /// i.e.: magnitude(unnormalized-direction * C) = magnitude(unnormalized-direction)
        /// </summary>
        public float C;
        public float D;
    }
}
