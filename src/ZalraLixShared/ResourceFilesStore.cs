using System;
using System.Collections.Generic;
using ZalraLix;

namespace ZalraLixShared
{
    /// <summary>
    /// What a packed resource file holds: the content of each file by its name without folder.
    /// It is written with the BinaryFormatter and encrypted (see ResourceFiles).
    /// </summary>
    [Serializable]
    sealed class ResourceFilesStore : FileSerializable
    {
        public Dictionary<string, byte[]> Data = new Dictionary<string, byte[]>();

        public override string Extension
        {
            get { return ".bin"; }
        }

        public override string FileTypeDescription
        {
            get { return "Packed resource files"; }
        }
    }
}
