using System;
using System.Linq;
using ZalraLix;
using System.Diagnostics.Contracts;
using ZalraLix.Serialization;
using System.Xml.Serialization;
using System.IO;

namespace ZalraLixShared
{
    /// <summary>
    /// This class loads files from the ResourcePacked file ("frozen stuff")
    /// </summary>
    [Serializable]
    sealed class ResourceFiles : IFileLoader
    {
        ResourceFilesStore store;

        // the ctor should be private to avoid accidentially loading two times
        private ResourceFiles(String filename) 
        {
            this.filename = filename;
        }
        /// <summary>
        /// CTOR for serialization
        /// </summary>
        /// <param name="store"></param>
        private ResourceFiles(ResourceFilesStore store) 
        {
            this.store = store;
        }

        static readonly byte[] ENCR = new byte[32];
        static readonly byte[] ENCR_IV = new byte[16];


        string filename = null;
        /// <summary>
        /// Loads the file sepcifed
        /// </summary>
        void LoadFile()
        {
            store = SerializeHelper.BinaryLoadFromFileEncrypted<ResourceFilesStore>(filename, ENCR, ENCR_IV);
        }
        #region IFileLoader Members

        /// <summary>
        /// Lookup is by file name only, so "a/x.png" and "b/x.png" map to the same entry. Returns
        /// null when there is no such entry.
        /// </summary>
        public byte[] GetFile(string fn)
        {
            if (store == null)
                LoadFile();
            fn = Path.GetFileName(fn);
            return store.Data.ContainsKey(fn) ? store.Data[fn] : null;
        }

        /// <summary>
        /// Saves the collection to disk
        /// </summary>
        /// <param name="filename"></param>
        public void SaveAs(string filename)
        {
            if (store == null)
                LoadFile();
            store.FileName = filename;
            SerializeHelper.BinarySaveEncrypted(store, ENCR, ENCR_IV);
        }

        /// <summary>
        /// Creates a new ResourceFiles collection from the specified file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static ResourceFiles OpenFile(String filename)
        {
            return new ResourceFiles(filename);
        }

            /// <summary>
        /// Creates a new ResourceFiles collection by colleting all files from the 
        /// supplied directory.
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        public static ResourceFiles FromDirectory(String directory)
        {
            var res = new ResourceFilesStore();

            foreach (var file in Directory.GetFiles(directory))
                res.Data.Add(GetFileName(file), File.ReadAllBytes(file));
            
            return new ResourceFiles(res);
        }

        /// <summary>
        /// Helper method
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        static string GetFileName(string file)
        {
            return Path.GetFileName(file);
        }

        public bool FileExists(String fn)
        {
            if (store == null)
                LoadFile();
            return store.Data.ContainsKey(GetFileName(fn));
        }

        #endregion



       
    }
}
