/*
 * Abstract fade curve; XmlInclude lets XML serialization handle FadeInfo values.
 */
using System.Xml.Serialization;

namespace ZalraLix.Effects
{
    [XmlInclude(typeof(FadeInfo))]
    public abstract class IFadeInfo
    {
        public abstract float GetValue(float x);
    }
}
