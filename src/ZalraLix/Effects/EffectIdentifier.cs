/*
 * Identifies an effect by name and author, both passed through to BaseIdentifier. It offers an
 * independent copy, a default identifier that uses the star-pistil effect name for both fields,
 * and an empty identifier.
 */
using System;
using System.Xml.Serialization;


namespace ZalraLix.Effects
{
    public class EffectIdentifier : BaseIdentifier
    {
        public EffectIdentifier(string name, string author)
            : base(name, author)
        {
        }

        public EffectIdentifier() { }

        internal EffectIdentifier Duplicate()
        {
            // String.Copy gives the duplicate its own string instances, though they hold the same
            // text.
            return new EffectIdentifier(String.Copy
            (
            this.Name), String.Copy(
            this.Author));
        }

        internal static EffectIdentifier CreateDefault()
        {
            return new EffectIdentifier(TW.EffectNames.StarPistil, TW.EffectNames.StarPistil);
        }

        /// <summary>
        /// An identifier with empty name and author, which names no effect.
        /// </summary>
        internal static EffectIdentifier CreateEmpty()
        {
            return new EffectIdentifier(string.Empty, string.Empty);
        }
    }


}
