/*
 * Gives particles a hemisphere spread by running a spherical distribution with the same Speed and
 * Sigma, then flipping downward velocities upward, before the base processing runs.
 */
using SlimDX;
using System.Xml.Serialization;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// Describes a distribution in the shape of a hemisphere
    /// </summary>
    [Ld("Hemisphere")]
    public class HemisphereDistribution : StarDistribution
    {
        #region Ctor
        public HemisphereDistribution()
        {
        }

        #endregion

        #region Functions
        public override void Process(ref ParticleVertex[] particles, float explosionEnergy)
        {
            var sphericalDist = new SphericalDistribution();
            sphericalDist.Speed = this.Speed;
            sphericalDist.Sigma = this.Sigma;
            sphericalDist.Process(ref particles, explosionEnergy);

            for (int i = 0; i < particles.Length; i++)
            {
              // Negating only a negative Y keeps each speed unchanged and folds the lower half
              // onto the upper, e.g. -3 becomes 3.
              if (particles[i].Velocity.Y < 0)
                particles[i].Velocity.Y = -particles[i].Velocity.Y;
            }
            base.Process(ref particles, explosionEnergy);
        }
        #endregion

    }
}
