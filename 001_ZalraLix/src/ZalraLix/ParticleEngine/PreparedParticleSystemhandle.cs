using System;
using SlimDX;

namespace ZalraLix
{
    /// <summary>
    /// A particle system queued for building ahead of its burst, at the place it will burst. Source
    /// is set to null once it is built, or when the handle is disposed without being activated.
    /// </summary>
    public class PreparedParticleSystemhandle : IDisposable
    {
        public NewParticleSystem Source;

        public Vector3 Position;

        public PreparedParticleSystemhandle(NewParticleSystem source, Vector3 position)
        {
            Source = source;
            Position = position;
        }

        public void Dispose()
        {
            Source = null;
        }
    }
}
