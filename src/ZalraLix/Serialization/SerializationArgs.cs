namespace ZalraLix
{
    /// <summary>
    /// Handed to IMySerializable.BeforeSerialized. It carries nothing yet; the serializer passes
    /// null.
    /// </summary>
    public class SerializationArgs
    {
    }
}
