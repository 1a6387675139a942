using System;
using System.Xml.Serialization;
using SlimDX;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// The directions a burst throws its particles in. Process gives each particle its start
    /// velocity: a direction of the distribution's shape times explosionEnergy·Speed, the speed
    /// spread by Sigma (a standard deviation relative to 1).
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(SphericalDistribution))]
    [XmlInclude(typeof(HemisphereDistribution))]
    [XmlInclude(typeof(HeartDistribution))]
    [XmlInclude(typeof(VerticalUpwardsDistribution))]
    [XmlInclude(typeof(EruptionDistribution))]
    [XmlInclude(typeof(MineDistribution))]
    public abstract class StarDistribution
    {
        private float speed = 1f;
        private float sigma = 0.1f;

        /// <summary>
        /// Factor on the explosion energy.
        /// </summary>
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        /// <summary>
        /// Relative spread of the particle speeds.
        /// </summary>
        public float Sigma
        {
            get { return sigma; }
            set { sigma = Math.Max(0, value); }
        }

        /// <summary>
        /// Sets the velocities of the particles. Subclasses set them and then call this base, which
        /// replaces velocities that are not numbers (from degenerate shapes) by zero.
        /// </summary>
        public virtual void Process(ref ParticleVertex[] particles, float explosionEnergy)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                Vector3 v = particles[i].Velocity;
                if (float.IsNaN(v.X) || float.IsNaN(v.Y) || float.IsNaN(v.Z))
                    particles[i].Velocity = Vector3.Zero;
            }
        }

        /// <summary>
        /// The speed of one particle: energy·Speed, spread by Sigma, never negative.
        /// </summary>
        protected float GetParticleSpeed(float explosionEnergy)
        {
            return Math.Max(0f, explosionEnergy * speed * SlimEngine.MyRandom.GetGaussianFloat(1f, sigma));
        }

        /// <summary>
        /// A direction chosen evenly over the whole sphere (height evenly in [-1, 1], as
        /// Archimedes' hat-box theorem gives).
        /// </summary>
        protected static Vector3 GetRandomDirection()
        {
            float y = SlimEngine.MyRandom.GetFloat(-1f, 1f);
            float angle = SlimEngine.MyRandom.GetFloat(0f, (float)(2 * Math.PI));
            float r = (float)Math.Sqrt(Math.Max(0f, 1f - y * y));
            return new Vector3(r * (float)Math.Cos(angle), y, r * (float)Math.Sin(angle));
        }

        public override string ToString()
        {
            return L.Loc(GetType().Name);
        }
    }

    /// <summary>
    /// Throws the particles evenly in all directions: a round burst (peony).
    /// </summary>
    [Serializable]
    [Ld("Sphere")]
    public class SphericalDistribution : StarDistribution
    {
        public override void Process(ref ParticleVertex[] particles, float explosionEnergy)
        {
            for (int i = 0; i < particles.Length; i++)
                particles[i].Velocity = GetRandomDirection() * GetParticleSpeed(explosionEnergy);
            base.Process(ref particles, explosionEnergy);
        }

        public override string ToString()
        {
            return L.Loc("Sphere");
        }
    }

    /// <summary>
    /// Throws the particles upwards, in a cone around the vertical whose half-angle is
    /// ConeAngle (radians); directions are even over the cone's cap.
    /// </summary>
    [Serializable]
    [Ld("Upwards")]
    public class VerticalUpwardsDistribution : StarDistribution
    {
        private float coneAngle = 0.15f;

        public float ConeAngle
        {
            get { return coneAngle; }
            set { coneAngle = Math.Max(0f, Math.Min((float)Math.PI, value)); }
        }

        public override void Process(ref ParticleVertex[] particles, float explosionEnergy)
        {
            float minY = (float)Math.Cos(coneAngle);
            for (int i = 0; i < particles.Length; i++)
            {
                float y = SlimEngine.MyRandom.GetFloat(minY, 1f);
                float angle = SlimEngine.MyRandom.GetFloat(0f, (float)(2 * Math.PI));
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - y * y));
                var direction = new Vector3(r * (float)Math.Cos(angle), y, r * (float)Math.Sin(angle));
                particles[i].Velocity = direction * GetParticleSpeed(explosionEnergy);
            }
            base.Process(ref particles, explosionEnergy);
        }

        public override string ToString()
        {
            return L.Loc("Upwards");
        }
    }

    /// <summary>
    /// The wide upward cone of a mine, whose stars leave the tube from the ground.
    /// </summary>
    [Serializable]
    [Ld("Mine")]
    public class MineDistribution : VerticalUpwardsDistribution
    {
        public MineDistribution()
        {
            ConeAngle = 0.35f;
            Sigma = 0.2f;
        }

        /// <summary>
        /// A new mine distribution with the default cone.
        /// </summary>
        public static MineDistribution Default
        {
            get { return new MineDistribution(); }
        }

        public override string ToString()
        {
            return L.Loc("Mine");
        }
    }
}
