/*
 * Declares a billboard enum and a read-only statistics contract for one effect, covering timings,
 * caliber, name, shot count, rise height, sky diameter, main color and metadata.
 */
using System.Drawing;
using ZalraLix.Effects;

namespace ZalraLix.Export
{
    public enum BoxbillboardEnum
    {
        Default = 0,
        Fsrx1 = 1,
        Fsrx6 = 2,
        Fsrx18 = 3,
    }

    public interface IEffectStatistics
    {
        float TotalDuration { get; }
        /// <summary>
        /// Unlike the other timings, EventTimes is indexed and returns one time per event index.
        /// </summary>
        float EventTimes(int eventIndex);
        float RisingTime { get; }
        float EffectVisibleInSkyTime { get; }
        float TotalTime { get; }
        float CaliberInMm { get; }
        string EffectName { get; }
        string GetMetadata(string SpecialArg);
        int NrShots { get; }
        float RisingHeight { get; }
        float DiameterInSky { get; }
        /// <summary>
        /// The main color is exposed both as a string and as a System.Drawing Color.
        /// </summary>
        string MainColorString { get; }
        Color MainColor { get; }
        Metadata GetMetadataCollection();
    }
}
