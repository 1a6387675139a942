using ZalraLix.Effects;

namespace ZalraLix.Export
{
    /// <summary>
    /// How many fireworks of one effect a list of export cues fires.
    /// </summary>
    public class EffectUsageInfo
    {
        public readonly EffectIdentifier ID;
        public int UsedCount;

        public EffectUsageInfo(EffectIdentifier id)
        {
            ID = id;
        }
    }
}
