namespace ZalraLix
{
    /// <summary>
    /// An object that is written with the XmlSerializer and wants to hear about it: BeforeSerialized
    /// runs just before it is written, OnDeserialized right after it has been read or cloned.
    /// </summary>
    public interface IMySerializable
    {
        void OnDeserialized(DeserializationArgs args);

        void BeforeSerialized(SerializationArgs args);
    }
}
