/*
 * Holds the EffectIdentifier of the last opened effect in one read-write property, with no checks
 * on what is stored.
 */
namespace ZalraLix.UI
{
    using ZalraLix.Effects;

    public class OpenEffectEditorReturns
    {
        private EffectIdentifier lastOpenedEffect;

        public EffectIdentifier LastOpenedEffectReturn
        {
            get
            {
                return this.lastOpenedEffect;
            }
            set
            {
                this.lastOpenedEffect = value;
            }
        }
    }
}
