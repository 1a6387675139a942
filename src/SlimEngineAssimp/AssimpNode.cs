/*
 * Builds a tree that mirrors an Assimp node hierarchy, storing each node's transform as a SlimDX
 * matrix along with the meshes it uses. The meshes come from one shared list indexed by the node's
 * mesh indices. Clone copies the whole tree so that the copy's child and mesh lists are separate
 * from the original's.
 */
using System.Collections.Generic;
using Assimp;

namespace SlimEngineAssimp
{
    class AssimpNode
    {
        public readonly List<AssimpNode> Children = new List<AssimpNode>();
        public readonly IList<AssimpMeshData> Meshes = new List<AssimpMeshData>();
        public readonly SlimDX.Matrix Transformation = SlimDX.Matrix.Identity;

        public AssimpNode(Node source, IList<AssimpMeshData> allMeshes, SlimDX.Direct3D9.ExtendedMaterial[] allMaterials)
        {
            // The Identity initializer on the field is replaced here by the node's own transform,
            // copied row for row.
            Transformation = AssimpUtility.ToMatrix(source.Transform);
            // Indices point into allMeshes, and null slots are skipped; for example, indices [0,
            // 2] with allMeshes[2] null leave one mesh.
            if (source.MeshIndices != null)
                foreach (var mesh in source.MeshIndices)
                    if (allMeshes[mesh] != null)
                        Meshes.Add(allMeshes[mesh]);
            // Recurses depth-first, passing the same shared lists to every descendant.
            if (source.Children != null)
                foreach (var child in source.Children)
                    Children.Add(new AssimpNode(child, allMeshes, allMaterials));
        }

        /// <summary>
        /// Keeps the given lists themselves rather than copies of them.
        /// </summary>
        public AssimpNode(List<AssimpNode> children, IList<AssimpMeshData> meshes, SlimDX.Matrix transformation)
        {
            this.Children = children;
            this.Meshes = meshes;
            this.Transformation = transformation;
        }

        public AssimpMeshData Mesh
        {
            get
            {
                // Returns null when the node has no meshes, and otherwise returns only the first
                // mesh.
                if (Meshes.Count == 0)
                    return null;
                return Meshes[0];
            }
        }

        /// <summary>
        /// Recurses through the children and calls Clone on each mesh, so new lists are built at
        /// every level.
        /// </summary>
        internal AssimpNode Clone()
        {
            var childrenclone = new List<AssimpNode>();
            var meshesclone = new List<AssimpMeshData>();
            foreach (var child in Children)
                childrenclone.Add(child.Clone());
            foreach (var mesh in Meshes)
                meshesclone.Add(mesh.Clone());
            return new AssimpNode(childrenclone, meshesclone, Transformation);
        }
    }
}
