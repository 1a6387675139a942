using System.Xml.Serialization;

namespace ZalraLix.Effects
{
    /// <summary>
    /// Class to collect a lot of loosely related, generally relevant, information about the FWE.
    /// </summary>
    public class FWEInfo
    {
        /// <summary>
        /// A plain public field with no attribute, so it is serialized with its name as is.
        /// </summary>
        public int Ixvavex2011Quantity;
    }
}
