using SlimDX;

namespace ZalraLix
{
    /// <summary>
    /// A particle system queued for building ahead of its burst, at the place it will burst. Source
    /// is set to null once it is built.
    /// </summary>
    public class PreparedParticleSystemhandle
    {
        public NewParticleSystem Source;

        public Vector3 Position;

        public PreparedParticleSystemhandle(NewParticleSystem source, Vector3 position)
        {
            Source = source;
            Position = position;
        }
    }
}
