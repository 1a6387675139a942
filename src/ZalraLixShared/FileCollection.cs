/*
 * Keeps whole files in memory. Each added file stores its bytes and bare file name, and Extract
 * writes every stored file into one directory.
 */
using System.Collections.Generic;
using System.IO;

namespace ZalraLixShared
{
    public class FileCollection
    {
        public List<File> Files { get; set; }

        public FileCollection()
        {
            Files = new List<File>();
        }

        public void add(string filenameAbsolute)
        {
            Files.Add(File.Load(filenameAbsolute));
        }

        public void Extract(string targetPath)
        {
            foreach (File f in Files)
            {
                // Only the file name is used, so entries with the same name overwrite one another
                // in the target directory. WriteAllBytes also replaces files that already exist
                // there.
                string filenameWithoutPath = System.IO.Path.GetFileName(f.FilenameRelative);
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(targetPath, filenameWithoutPath), f.Contents);
            }

        }

        public class File
        {
            public string FilenameRelative { get; set; }
            public byte[] Contents { get; set; }

            /// <summary>
            /// The whole file is read at once, and its directory part is dropped from
            /// FilenameRelative.
            /// </summary>
            public static File Load(string filenameAbsolute)
            {
                return new File
                {
                    FilenameRelative = Path.GetFileName(filenameAbsolute),
                    Contents = System.IO.File.ReadAllBytes(filenameAbsolute)
                };
            }
        }
    }
}
