namespace ZalraLix
{
    /// <summary>
    /// The trail a star leaves: its particles, emitted along the star's path between StartRatio and
    /// EndRatio of the star's life (0.2 and 0.8 give a trail from the first fifth of the life to
    /// the last fifth).
    /// </summary>
    public class NewTail
    {
        public ParticleVertex[] Particles = new ParticleVertex[0];

        public float StartRatio;

        public float EndRatio;

        public NewTail(float startRatio, float endRatio)
        {
            StartRatio = startRatio;
            EndRatio = endRatio;
        }
    }
}
