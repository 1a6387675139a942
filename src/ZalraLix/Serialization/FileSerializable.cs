using System;
using System.Xml.Serialization;
using ZalraLix.Serialization;

namespace ZalraLix
{
    /// <summary>
    /// Base for classes stored in a file of their own. File name and hash belong to the copy on
    /// disk, so they are not written into the file; the version of the program that wrote it is.
    /// </summary>
    [Serializable]
    public abstract class FileSerializable : IFileSerializable
    {
        [XmlIgnore]
        public string FileName { get; set; }

        [XmlIgnore]
        public Hash16Byte MD5Hash { get; set; }

        public MyVersion AuthorSoftwareVersion { get; set; }

        public abstract string Extension { get; }

        public abstract string FileTypeDescription { get; }

        public virtual void OnDeserialized(DeserializationArgs args)
        {
        }

        public virtual void BeforeSerialized(SerializationArgs args)
        {
        }
    }
}
