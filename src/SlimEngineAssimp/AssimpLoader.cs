using System;
using System.Collections.Generic;
using System.IO;
using Assimp;
using SlimEngineAssimp;

namespace SlimEngine
{
    /// <summary>
    /// Reads 3D model files through Assimp. A file is read once; later loads of the same
    /// unchanged file return the same data, from any thread.
    /// </summary>
    public class AssimpLoader
    {
        static readonly AssimpLoader instance = new AssimpLoader();

        /// <summary>
        /// The model formats the program offers: 3D Studio, Wavefront, COLLADA, DirectX and FBX.
        /// </summary>
        static readonly string[] modelExtensions = { ".3ds", ".obj", ".dae", ".x", ".fbx" };

        readonly Dictionary<string, CacheEntry> cache = new Dictionary<string, CacheEntry>(StringComparer.OrdinalIgnoreCase);

        sealed class CacheEntry
        {
            public DateTime LastWriteTimeUtc;
            public AssimpModelData Data;
        }

        AssimpLoader()
        {
        }

        public static AssimpLoader Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Decided by the file extension alone, without case.
        /// </summary>
        public bool CanLoad(string path)
        {
            string extension = Path.GetExtension(path);
            foreach (var e in modelExtensions)
                if (e.Equals(extension, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>
        /// Every model file in the folder and its subfolders, in path order; none when the folder
        /// does not exist.
        /// </summary>
        public IList<string> FindModels(string directory)
        {
            var result = new List<string>();
            if (!Directory.Exists(directory))
                return result;
            foreach (var file in Directory.GetFiles(directory, "*.*", SearchOption.AllDirectories))
                if (CanLoad(file))
                    result.Add(file);
            result.Sort(StringComparer.OrdinalIgnoreCase);
            return result;
        }

        /// <summary>
        /// Returns null for a file that is no model file by its extension, or that holds no mesh
        /// with faces. A missing or unreadable file throws ThreeDModelException.
        /// </summary>
        public AssimpModelData Load(string path)
        {
            if (!CanLoad(path))
                return null;
            string fullPath = Path.GetFullPath(path);
            if (!File.Exists(fullPath))
                throw new ThreeDModelException("Model file not found: " + fullPath);
            DateTime lastWrite = File.GetLastWriteTimeUtc(fullPath);

            lock (cache)
            {
                CacheEntry entry;
                if (cache.TryGetValue(fullPath, out entry) && entry.LastWriteTimeUtc == lastWrite)
                    return entry.Data;
            }

            Scene scene;
            try
            {
                using (var importer = new AssimpImporter())
                {
                    // Direct3D is left-handed, as CameraImporter reads camera paths.
                    scene = importer.ImportFile(fullPath, PostProcessSteps.MakeLeftHanded);
                }
            }
            catch (AssimpException e)
            {
                throw new ThreeDModelException("Cannot read model " + fullPath + ": " + e.Message, e);
            }

            AssimpModelData data = null;
            if (scene != null && scene.RootNode != null && scene.Meshes != null)
            {
                data = new AssimpModelData(scene, fullPath, DetermineScaling(fullPath));
                if (data.Meshes.Count == 0)
                    data = null;
            }

            lock (cache)
            {
                cache[fullPath] = new CacheEntry { LastWriteTimeUtc = lastWrite, Data = data };
            }
            return data;
        }

        /// <summary>
        /// The factor from the file's length unit to metres, the world's unit. FBX files count
        /// in centimetres; the other formats are taken as metres.
        /// </summary>
        public static float DetermineScaling(string fn)
        {
            if (".fbx".Equals(Path.GetExtension(fn), StringComparison.OrdinalIgnoreCase))
                return 0.01f;
            return 1f;
        }
    }
}
