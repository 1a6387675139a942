using System.Collections.Generic;
using System.IO;
using SlimDX;

namespace SlimEngineAssimp
{
    /// <summary>
    /// One mesh of a model file as plain arrays in the mesh's own space: vertices, triangles as
    /// index triples, and the colour and texture of its material.
    /// </summary>
    class AssimpMeshData
    {
        public string Name;
        public Vector3[] Positions;

        /// <summary>
        /// One per vertex, or null when the file gives none.
        /// </summary>
        public Vector3[] Normals;

        /// <summary>
        /// One per vertex, or null when the file gives none.
        /// </summary>
        public Vector2[] TexCoords;

        /// <summary>
        /// Three vertex indices per triangle.
        /// </summary>
        public int[] Indices;

        public Color4 Diffuse;

        /// <summary>
        /// Full path of the diffuse texture, or null.
        /// </summary>
        public string TextureFile;

        /// <summary>
        /// Faces with more than three corners are split into a fan around their first corner.
        /// Texture paths are taken relative to folder unless rooted. Returns null for a mesh
        /// without any face.
        /// </summary>
        public static AssimpMeshData Create(Assimp.Mesh mesh, Assimp.Material material, string folder)
        {
            var indices = new List<int>();
            if (mesh.Faces != null)
            {
                foreach (var face in mesh.Faces)
                {
                    for (int i = 2; i < face.Indices.Length; i++)
                    {
                        indices.Add((int)face.Indices[0]);
                        indices.Add((int)face.Indices[i - 1]);
                        indices.Add((int)face.Indices[i]);
                    }
                }
            }
            if (indices.Count == 0 || mesh.Vertices == null)
                return null;

            var result = new AssimpMeshData();
            result.Name = mesh.Name;
            result.Indices = indices.ToArray();
            result.Positions = new Vector3[mesh.VertexCount];
            for (int i = 0; i < result.Positions.Length; i++)
                result.Positions[i] = mesh.Vertices[i].ToVector();
            if (mesh.HasNormals)
            {
                result.Normals = new Vector3[mesh.VertexCount];
                for (int i = 0; i < result.Normals.Length; i++)
                    result.Normals[i] = mesh.Normals[i].ToVector();
            }
            if (mesh.HasTextureCoords(0))
            {
                var uvw = mesh.GetTextureCoords(0);
                result.TexCoords = new Vector2[mesh.VertexCount];
                for (int i = 0; i < result.TexCoords.Length; i++)
                    result.TexCoords[i] = new Vector2(uvw[i].X, uvw[i].Y);
            }

            result.Diffuse = new Color4(1, 1, 1, 1);
            if (material != null)
            {
                // The material's opacity multiplies the alpha of its diffuse colour.
                result.Diffuse = AssimpUtility.ToColor(material.ColorDiffuse);
                result.Diffuse.Alpha *= material.Opacity;
                if (material.HasTextureDiffuse)
                {
                    string texture = material.TextureDiffuse.FilePath.Replace('\\', Path.DirectorySeparatorChar);
                    result.TextureFile = Path.IsPathRooted(texture) ? texture : Path.Combine(folder, texture);
                }
            }
            return result;
        }

        /// <summary>
        /// A deep copy: the arrays are copied, so changing the copy leaves this mesh as it is.
        /// </summary>
        public AssimpMeshData Clone()
        {
            var clone = (AssimpMeshData)MemberwiseClone();
            clone.Positions = (Vector3[])Positions.Clone();
            clone.Indices = (int[])Indices.Clone();
            if (Normals != null)
                clone.Normals = (Vector3[])Normals.Clone();
            if (TexCoords != null)
                clone.TexCoords = (Vector2[])TexCoords.Clone();
            return clone;
        }
    }
}
