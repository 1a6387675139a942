using System;
using System.Drawing;
using System.Linq;
using ZalraLix.Effects;

namespace ZalraLix.Export
{
    /// <summary>
    /// The numbers of one effect for exports, taken from its effect tree. Times are seconds from
    /// the ignition of the effect, sizes in metres unless named otherwise.
    /// </summary>
    public class EffectStatistics : IEffectStatistics
    {
        private readonly FireworkEffect effect;

        internal EffectStatistics(FireworkEffect effect)
        {
            this.effect = effect;
        }

        public float TotalDuration
        {
            get { return effect.GetDuration(); }
        }

        /// <summary>
        /// The time of the explosion with that index, in order of time; 0 past the last one.
        /// </summary>
        public float EventTimes(int eventIndex)
        {
            return effect.GetExplosionCueTime(eventIndex);
        }

        /// <summary>
        /// The time until the first explosion.
        /// </summary>
        public float RisingTime
        {
            get { return effect.GetExplosionCueTime(0); }
        }

        public float EffectVisibleInSkyTime
        {
            get { return Math.Max(0f, TotalTime - RisingTime); }
        }

        /// <summary>
        /// The time until the last part of the effect has burnt out.
        /// </summary>
        public float TotalTime
        {
            get { return effect.GetTotalLifetime(); }
        }

        /// <summary>
        /// The shell calibre (the effect gives it in decimetres), 0 for effects without a mortar.
        /// </summary>
        public float CaliberInMm
        {
            get { return effect.MortarDiameter * 100f; }
        }

        public string EffectName
        {
            get { return effect.Name ?? string.Empty; }
        }

        /// <summary>
        /// The text of the effect's metadata entry, empty when it has none.
        /// </summary>
        public string GetMetadata(string SpecialArg)
        {
            MetadataValue value;
            if (effect.Metadata == null || SpecialArg == null || !effect.Metadata.Pieces.TryGetValue(SpecialArg, out value) || value == null)
                return string.Empty;
            return value.GetText() ?? string.Empty;
        }

        public int NrShots
        {
            get { return effect.GetShotCount(); }
        }

        /// <summary>
        /// The highest point the effect reaches before it bursts.
        /// </summary>
        public float RisingHeight
        {
            get { return effect.GetFramingBounds().Height; }
        }

        /// <summary>
        /// The largest average burst diameter of the effect's bursting charges.
        /// </summary>
        public float DiameterInSky
        {
            get
            {
                var charges = effect.GetDescendantsByType<BurstingCharge>();
                return charges.Count == 0 ? 0f : charges.Max(c => c.AverageDiameter);
            }
        }

        public string MainColorString
        {
            get { return effect.MainColor.Description; }
        }

        public Color MainColor
        {
            get { return effect.MainColor.GetSystemColor(); }
        }

        public Metadata GetMetadataCollection()
        {
            return effect.Metadata ?? new Metadata();
        }
    }
}
