using System.Collections.Generic;
using System.IO;
using Assimp;

namespace SlimEngineAssimp
{
    /// <summary>
    /// A model file as read by AssimpLoader: the node tree with its meshes, and the factor that
    /// turns the file's units into world units. Nothing here lives on the device, so one instance
    /// can back any number of AssimpModels.
    /// </summary>
    public class AssimpModelData
    {
        internal readonly AssimpNode RootNode;

        /// <summary>
        /// Every mesh of the file that has faces.
        /// </summary>
        internal readonly IList<AssimpMeshData> Meshes = new List<AssimpMeshData>();

        /// <summary>
        /// The factor from the file's length unit to world units.
        /// </summary>
        internal readonly float Scaling;

        /// <summary>
        /// Meshes without faces become null entries of the mesh list the nodes index into, so the
        /// nodes leave them out.
        /// </summary>
        internal AssimpModelData(Scene scene, string fileName, float scaling)
        {
            Scaling = scaling;

            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            var allMeshes = new List<AssimpMeshData>();
            foreach (var mesh in scene.Meshes ?? new Mesh[0])
            {
                Material material = null;
                if (scene.Materials != null && mesh.MaterialIndex >= 0 && mesh.MaterialIndex < scene.Materials.Length)
                    material = scene.Materials[mesh.MaterialIndex];
                var data = AssimpMeshData.Create(mesh, material, folder);
                allMeshes.Add(data);
                if (data != null)
                    Meshes.Add(data);
            }
            var materials = new SlimDX.Direct3D9.ExtendedMaterial[scene.Materials == null ? 0 : scene.Materials.Length];
            RootNode = new AssimpNode(scene.RootNode, allMeshes, materials);
        }
    }
}
