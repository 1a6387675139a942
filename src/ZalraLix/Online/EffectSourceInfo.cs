using System;
using ZalraLixOnline.Transfer;

namespace ZalraLix.Online
{
    /// <summary>
    /// Where an effect that came from the online platform was downloaded from. Saved with the
    /// effect.
    /// </summary>
    [Serializable]
    public class EffectSourceInfo
    {
        public EffectSourceInfo()
        {
            Collection = new CollectionDetails();
        }

        public EffectSourceInfo(CollectionDetails collection)
        {
            Collection = collection;
        }

        /// <summary>
        /// The online collection the effect belongs to.
        /// </summary>
        public CollectionDetails Collection { get; set; }
    }
}
