/*
 * Statistics returned when an effect cannot be identified or found. Every number is zero, every
 * string is empty, the color is black and the metadata is a new empty collection, so callers can
 * format output without null checks.
 */
using System.Drawing;

namespace ZalraLix.Export
{
    public class EffectStaticsForNotFoundEffect : IEffectStatistics 
    {
        public float RisingTime { get { return 0f; } }
        public float EffectVisibleInSkyTime { get { return 0f; } }
        public float TotalTime { get { return 0f; } }
        public float CaliberInMm { get { return 0f; } }
        public string EffectName { get { return string.Empty; } }
        public string GetMetadata(string SpecialArg)
        {
            return string.Empty;
        }
        /// <summary>
        /// Any event index, in range or not, yields zero.
        /// </summary>
        public float EventTimes(int eventIndex) { return 0f; }
        public int NrShots { get { return 0; } }
        public float RisingHeight { get { return 0f; } }
        public float DiameterInSky { get { return 0f; } } 
        public string MainColorString { get { return string.Empty; } }
        public Color MainColor { get { return Color.Black; } }

        public Effects.Metadata GetMetadataCollection()
        {
            return new Effects.Metadata();
        }


        public float TotalDuration
        {
            get { return 0f; }
        }
    }
}
