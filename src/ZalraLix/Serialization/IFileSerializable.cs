using ZalraLix.Serialization;

namespace ZalraLix
{
    /// <summary>
    /// An object that is stored in a file of its own. SerializeHelper sets FileName when loading,
    /// MD5Hash after saving or loading with hashing, and AuthorSoftwareVersion before saving.
    /// Extension and FileTypeDescription are what file dialogs show for it.
    /// </summary>
    public interface IFileSerializable : IMySerializable
    {
        string FileName { get; set; }

        Hash16Byte MD5Hash { get; set; }

        MyVersion AuthorSoftwareVersion { get; set; }

        string Extension { get; }

        string FileTypeDescription { get; }
    }
}
