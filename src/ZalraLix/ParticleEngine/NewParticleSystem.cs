using System.Collections.Generic;

namespace ZalraLix
{
    /// <summary>
    /// The particles a simulated effect node throws out at its burst: the stars, the trails they
    /// draw and, for crackling and crossette stars, the groups of sparks each star bursts into
    /// (one list per group, one system per star of the group).
    /// </summary>
    public class NewParticleSystem
    {
        public ParticleVertex[] Particles;

        public List<List<NewParticleSystem>> SubstarSystems = new List<List<NewParticleSystem>>();

        public List<NewTail> Tails = new List<NewTail>();

        public ParticleTypeEnum Type;

        public bool ColorChanging;

        /// <summary>
        /// Part of each star's life over which it fades out; 0 lets stars end abruptly, as
        /// crossette stars do where they split.
        /// </summary>
        public float FadeOutRatio = 0.37f;

        /// <summary>
        /// False draws only the trails and substars, not the stars themselves.
        /// </summary>
        public bool RenderMainStars = true;

        /// <summary>
        /// Whether the stars inherit the velocity of the shell that bursts them.
        /// </summary>
        public bool AddParentVelocity = true;

        public NewParticleSystem(ParticleTypeEnum type, bool colorChanging)
        {
            Particles = new ParticleVertex[0];
            Type = type;
            ColorChanging = colorChanging;
        }

        public NewParticleSystem(ParticleVertex[] particles, ParticleTypeEnum type, bool colorChanging)
            : this(type, colorChanging)
        {
            Particles = particles;
        }
    }
}
