/*
 * Holds files as byte arrays keyed by bare file name, filled from a directory's top-level files or
 * by decrypting a saved store, and saved encrypted with the static key and IV. Every lookup strips
 * the path first, so "a/x.png" and "b/x.png" reach one entry.
 */
using System;

namespace ZalraLixShared
{
    [Serializable]
    public class ResourceFiles:IFileLoader
    {
        private ResourceFilesStore store;
        protected ResourceFiles(ResourceFilesStore store)
        {
            this.store = store; 
        }

        /// <summary>
        /// Returns null, not an exception, when no entry matches the stripped name.
        /// </summary>
        public byte[] GetFile(string name)
        {
            name = TransformFilename(name); 
            if(store.Data.ContainsKey(name))
            {
                return store.Data[name]; 
            }
            return null; 
        }

        // Placeholder key material; supply the real values at build time.
        private static Byte[] key = new Byte[32]; 


        private static Byte[] iv = new Byte[16];  
        public void Save(string filename)
        {
            // The save helper gets no path argument, so the target name travels inside the store.
            store.FileName = filename;
            ZalraLix.SerializeHelper.BinarySaveEncrypted(store, key, iv); 
        }

        public static ResourceFiles Load(string filename)
        {
            return new ResourceFiles( ZalraLix.SerializeHelper.BinaryLoadFromFileEncrypted<ResourceFilesStore>(filename, key, iv));
        }

        public static ResourceFiles CreateFromDirectory(string dir)
        {
            ResourceFilesStore store = new ResourceFilesStore();
            
            // Without a search option only top-level files are read; subdirectories are skipped.
            string[] files = System.IO.Directory.GetFiles(dir);
            foreach(string file in files)
            {
                store.Data.Add(TransformFilename(file), System.IO.File.ReadAllBytes(file)); 

            }

            return new ResourceFiles(store); 
        }

        private static string TransformFilename(string nameWithPath)
        {
            return System.IO.Path.GetFileName(nameWithPath);
        }

        public bool FileExists(string p)
        {
            return store.Data.ContainsKey(TransformFilename(p)); 
        }
    }
}
