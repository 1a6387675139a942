/*
 * Describes one particle's settable color, position, velocity, brightness, life, timing, size and
 * optional tail, plus its liveness and parent system.
 */
using SlimDX;
using System.Xml.Serialization;
using ZalraLix.ParticleEngine;

namespace ZalraLix
{
    public interface IParticle
    {
        Color4 Color { get; set; }
        Vector3 Position { get; set; }
        Vector3 Velocity { get; set; }
        float Brightness { get; set; }
        float Life { get; set; }
        float IlluminationTime { get; set; }
        float BirthTime { get; set; }
        bool IsAlive { get; }
        float Size { get; set; }
        Effects.Tail Tail { get; set; }
        bool HasTail { get; }
        IParticleSystem Parent { get; }
    
    }
}
