using System;
using System.Xml.Serialization;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// A tail of sparks that a flying object leaves behind. It is emitted from EmitStart to EmitEnd,
    /// both fractions of the life of the object that carries it (0 = its start, 1 = its end); the
    /// sparks burn Life seconds (spread LifeSigma) and spread sideways with Width (m/s).
    /// </summary>
    [Serializable]
    [Ld("Tail")]
    public class Tail : BaseEffectNode
    {
        private bool crackle;
        private BurnColor color;
        private float emitStart;
        private float emitEnd;
        private float density;
        private float life;
        private float lifeSigma;
        private float minimumSize;
        private float maximumSize;
        private float width;
        private float brightness;

        public Tail()
        {
            color = BurnColor.Tail;
            emitStart = 0f;
            emitEnd = 1f;
            density = 60f;
            life = 0.6f;
            lifeSigma = 0.15f;
            minimumSize = 1f;
            maximumSize = 1.8f;
            width = 0.8f;
            brightness = 0.12f;
            UIText = L.Loc("Tail");
        }

        /// <summary>
        /// Mass of a tail spark as the particle shader takes it: light, so the air stops it
        /// quickly.
        /// </summary>
        public static float ParticleMass
        {
            get { return 0.05f; }
        }

        /// <summary>
        /// Whether the tail crackles (with sound) instead of streaming.
        /// </summary>
        public bool Crackle
        {
            get { return crackle; }
            set { crackle = value; OnChanged(); }
        }

        public BurnColor Color
        {
            get { return color; }
            set { color = value; OnChanged(); }
        }

        public float EmitStart
        {
            get { return emitStart; }
            set { emitStart = Clamp01(value); OnChanged(); }
        }

        public float EmitEnd
        {
            get { return emitEnd; }
            set { emitEnd = Clamp01(value); OnChanged(); }
        }

        /// <summary>
        /// Sparks emitted per second.
        /// </summary>
        public float Density
        {
            get { return density; }
            set { density = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// Mean burning time of a spark, in seconds.
        /// </summary>
        public float Life
        {
            get { return life; }
            set { life = Math.Max(0, value); OnChanged(); }
        }

        public float LifeSigma
        {
            get { return lifeSigma; }
            set { lifeSigma = Math.Max(0, value); OnChanged(); }
        }

        public float MinimumSize
        {
            get { return minimumSize; }
            set { minimumSize = Math.Max(0, value); OnChanged(); }
        }

        public float MaximumSize
        {
            get { return maximumSize; }
            set { maximumSize = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// Sideways speed spread of the sparks, in m/s.
        /// </summary>
        public float Width
        {
            get { return width; }
            set { width = Math.Max(0, value); OnChanged(); }
        }

        public float Brightness
        {
            get { return brightness; }
            set { brightness = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// The number of sparks for a carrier that lives the given seconds: Density per second over
        /// the emitted part of its life, at least one.
        /// </summary>
        public int GetParticleCount(float carrierLife)
        {
            float emitted = Math.Max(0, emitEnd - emitStart) * Math.Max(0, carrierLife);
            return Math.Max(1, (int)Math.Ceiling(emitted * density));
        }

        internal override float GetMaxLifetime()
        {
            return Math.Max(life + 2 * lifeSigma, base.GetMaxLifetime());
        }

        public override bool AcceptsChild(Type childType)
        {
            return false;
        }

        protected override void GetTags(TagCollection list)
        {
            if (crackle)
                list.Add(Tags.Redness1, Tags.SoundCrackle);
            base.GetTags(list);
        }

        private static float Clamp01(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }
    }
}
