/*
 * Bundles one export cue, its index and a statistics provider, so text converters can fetch the
 * cue's effect statistics on demand.
 */
namespace ZalraLix.Export
{
    public class ExportCueToTextArgs
    {
        internal readonly ExportCue cue;
        internal readonly int cueIndex;
        readonly EffectStatisticsProvider StatProv;

        internal ExportCueToTextArgs(EffectStatisticsProvider stats, ExportCue c, int cueNr)
        {
            StatProv = stats;
            cue = c;
            cueIndex = cueNr;
        }

        internal IEffectStatistics GetStatistics()
        {
            // Each call does a fresh library lookup with the cue's effect and override.
            return StatProv.GetStat(cue.UsedFirework, cue.Override);
        }
    }
}
