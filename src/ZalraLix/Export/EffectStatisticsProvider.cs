/*
 * Looks up effects in the injected library and wraps each hit in EffectStatistics. A null
 * identifier or a failed lookup yields the all-zero EffectStaticsForNotFoundEffect instead.
 */
using System.Diagnostics.CodeAnalysis;
using ZalraLix.Effects;

namespace ZalraLix.Export
{
    public class EffectStatisticsProvider
    {
        readonly IEffectLibrary FWLib;

        internal EffectStatisticsProvider(IEffectLibrary fwLib)
        {
            FWLib = fwLib;
        }

        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public IEffectStatistics GetStat(EffectIdentifier id, Override ovr)
        {
            // ReferenceEquals sidesteps any overloaded equality operator on EffectIdentifier when
            // testing for null.
            if (ReferenceEquals(id, null))
                return new EffectStaticsForNotFoundEffect();

            FireworkEffect fw = FWLib.Find(id, ovr);
            if (fw == null)
                return new EffectStaticsForNotFoundEffect();

            return new EffectStatistics(fw);
        }
    }
}
