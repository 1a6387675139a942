/*
 * Describes a light source by position, brightness and color, the values LightCombiner reads.
 */
using SlimDX;

namespace ZalraLix.Graphics {
    interface ILightEmitter {
        Vector3 Position { get; }
        float Brightness { get; }
        Color4 Color { get; }
    }
}
