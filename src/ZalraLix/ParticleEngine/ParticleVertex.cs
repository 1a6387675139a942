using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;

namespace ZalraLix
{
    /// <summary>
    /// One particle as the particle shader reads it: where and how fast it starts, its two colours,
    /// and its times, brightness, size and mass. The particle's place at a later time is worked out
    /// from these by ParticleMovementDescription, on the CPU and in the shader alike. The code
    /// that makes particles rounds many of these values to 16-bit floats (SlimDX.Half), which
    /// convert to the float fields as they are.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct ParticleVertex : IVertexType
    {
        /// <summary>
        /// Start position, at local time 0.
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// Start velocity in units per second.
        /// </summary>
        public Vector3 Velocity;

        /// <summary>
        /// Packed ARGB colour, and the colour a colour-changing star turns to.
        /// </summary>
        public int Color;
        public int Color2;

        /// <summary>
        /// Local time at which the particle goes out.
        /// </summary>
        public float momentOfDeath;

        /// <summary>
        /// Local time at which the particle starts to glow; before it, it is invisible.
        /// </summary>
        public float momentOfIllumination;

        public float Brightness;
        public float Size;

        /// <summary>
        /// Added to the system's time to give the particle's local time, so a negative offset makes
        /// the particle start later.
        /// </summary>
        public float timeOffset;

        /// <summary>
        /// Heavier particles are slowed less by the air.
        /// </summary>
        public float Mass;

        /// <summary>
        /// Phase and frequency (radians per second) of blinking; a frequency of 0 or less means the
        /// particle does not blink.
        /// </summary>
        public float BlinkOffset;
        public float BlinkFrequency;

        /// <summary>
        /// Local time at which a crackling star bursts into its sparks. Only read on the CPU.
        /// </summary>
        public float CracklingSpawnTimeLocal;

        /// <summary>
        /// The lifetime, that is the moment of death.
        /// </summary>
        public float Life
        {
            get { return momentOfDeath; }
        }

        /// <summary>
        /// The shader inputs: Position0/1 the start position and velocity, Color0/1 the colours,
        /// TEXCOORD0 to TEXCOORD5 the lifetime, illumination time, brightness, size, time offset and
        /// mass, TEXCOORD6 the blink offset and frequency. CracklingSpawnTimeLocal at 64 is not
        /// declared.
        /// </summary>
        public static readonly VertexElement[] elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 1),
            new VertexElement(0, 24, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            new VertexElement(0, 28, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 1),
            new VertexElement(0, 32, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
            new VertexElement(0, 36, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 1),
            new VertexElement(0, 40, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 2),
            new VertexElement(0, 44, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 3),
            new VertexElement(0, 48, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 4),
            new VertexElement(0, 52, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 5),
            new VertexElement(0, 56, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 6),
            VertexElement.VertexDeclarationEnd
        };

        public VertexFormat Format { get { return VertexFormat.None; } }

        public VertexElement[] Elements { get { return ParticleVertex.elements; } }
    }
}
