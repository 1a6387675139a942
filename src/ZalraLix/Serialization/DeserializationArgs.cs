using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZalraLix
{
    /// <summary>
    /// Handed to IMySerializable.OnDeserialized. UserData is whatever the loader passed along
    /// (for example the effect library that cues resolve their effects against); it may be null.
    /// </summary>
    public class DeserializationArgs
    {
        /// <summary>
        /// Elements of the file that the serializer did not know; null for a clone.
        /// </summary>
        private readonly List<XmlElementEventArgs> unknownElements;

        public DeserializationArgs(List<XmlElementEventArgs> unknownElements, object userData)
        {
            this.unknownElements = unknownElements;
            UserData = userData;
        }

        public object UserData { get; private set; }
    }
}
