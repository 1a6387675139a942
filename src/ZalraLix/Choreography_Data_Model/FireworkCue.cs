using System;
using ZalraLix.Effects;

namespace ZalraLix.Choreography_Data_Model
{
    /// <summary>
    /// A single firework placed by the user on the timeline and in the scene.
    /// </summary>
    [Serializable]
    public class FireworkCue : BaseFireworkCue
    {
        public FireworkCue()
        {
        }

        public FireworkCue(EffectIdentifier effect, Override ovr, IEffectLibrary library)
            : base(effect, ovr, library)
        {
        }
    }
}
