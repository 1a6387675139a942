/*
 * Keeps a process-wide list of 3D models found under the user and standard model folders, each
 * identified by name, file path and the MD5 hash of its file. Init creates the single instance on
 * its first call; until then Instance is null. Lookups go by hash, and when no model matches,
 * GetCopyOfEmpty loads a fixed fallback model and gives it the missing object's name and hash.
 */
using SlimEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SlimEngineAssimp;
using ZalraLix;
using ZalraLixShared;
using ZalraLix.Serialization;

namespace ZalraLix.World
{
    public class ModelLibrary
    {
        public readonly List<WorldObject> Items = new List<WorldObject>();
        static ModelLibrary instance;
        readonly string emptyModel;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static ModelLibrary()
        {
        }

        /// <summary>
        /// Find a WorldObject with the given MD5 hash. Slow. If not found returns null.
        /// </summary>
        public WorldObject GetByMD5Hash(Hash16Byte hash)
        {
            var hashcopy = hash;
            // Linear scan that returns the first match in list order. If the same hash appears
            // twice, the earlier entry wins, and user models are added first.
            return Items.FirstOrDefault(a => a.Hash.Equals(hashcopy));
        }

        /// <summary>
        /// Return a WorldObject much like the parameter, except it has no Model yet
        /// </summary>
        public WorldObject GetCopyOfEmpty(WorldObject howToNameIt)
        {
            // Each call reads and hashes the fallback file again and returns a new WorldObject.
            var r = createWorldObjectFromFile(emptyModel);
            r.Assign(howToNameIt.Name, howToNameIt.Hash);
            return r;
        }

        /// <summary>
        /// Used to call this, now use GetCopyOfEmpty
        /// </summary>
        public AssimpModel GetAssimpModelOfEmpty()
        {
            return createWorldObjectFromFile(emptyModel).Model;
        }


        /// <summary>
        /// The user folder is scanned before the standard folder, which sets the initial order of
        /// Items.
        /// </summary>
        protected ModelLibrary()
        {
            AddModelsFromPath(GlobalSettings.GetInstance().UserModelsPath);
            AddModelsFromPath(GlobalSettings.GetInstance().StandardModelsPath);
            emptyModel = GlobalSettings.GetSkyboxesRoot() + @"\Models\empty_helvetica.x";
        }

        /// <summary>
        /// Get the global model library
        /// </summary>
        public static ModelLibrary Instance { get { return instance; } }

        private static void SetInstance(ModelLibrary library)
        {
            instance = library;
        }

        /// <summary>
        /// Load the library from the user and standard model paths
        /// </summary>
        public static void Init()
        {
            // Later calls do nothing, so the folders are scanned only once.
            if (Instance == null)
            {
                SetInstance(new ModelLibrary());
            }
        }

        static string nameOfFile(string filename)
        {
            // Strips both model roots, then cuts at the first dot anywhere in the remaining
            // string. For example, root C:\Models and file C:\Models\cars\truck.v2.x give
            // "\cars\truck".
            var r = filename.Replace(GlobalSettings.GetInstance().UserModelsPath, string.Empty).Replace(GlobalSettings.GetInstance().StandardModelsPath, string.Empty);
            var i = r.IndexOf(".");
            if (i == -1) return r;
            return r.Substring(0, i);
        }

        private static WorldObject createWorldObjectFromFile(string filename)
        {
            var hash = Utility.GetMD5hashFromFile(filename);
            var r = new WorldObject(nameOfFile(filename), filename, hash);
            return r;

        }

        public void AddModelsFromPath(string path)
        {
            // A missing folder is skipped silently.
            if (!Directory.Exists(path))
                return;
            var al = AssimpLoader.Instance;
            // Lists every file in all subfolders; CanLoad then decides which ones are models.
            var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
            foreach (var f in files)
            {
                if (al.CanLoad(f))
                {
                    // A file whose hashing or wrapping throws a SystemException is reported and
                    // skipped, and the scan continues.
                    try
                    {
                        Items.Add(  createWorldObjectFromFile(f)   );
                    }
                    catch (SystemException ex)
                    {
                        Dialogs.ReportError("Could not load model " + f + ". " + ex.Message, null);
                    }
                }
            }
        }

    }
}
