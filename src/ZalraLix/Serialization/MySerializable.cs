using System;

namespace ZalraLix
{
    /// <summary>
    /// Base for serializable classes that need no work before saving or after loading.
    /// </summary>
    [Serializable]
    public abstract class MySerializable : IMySerializable
    {
        public virtual void OnDeserialized(DeserializationArgs args)
        {
        }

        public virtual void BeforeSerialized(SerializationArgs args)
        {
        }
    }
}
