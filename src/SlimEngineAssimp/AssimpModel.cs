using System;
using System.Collections.Generic;
using System.IO;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;
using ZalraLix;

namespace SlimEngineAssimp
{
    /// <summary>
    /// A model ready to draw. The meshes of its data are placed in model space once, with the node
    /// transforms and the file's scaling applied; Preload puts them on the device. The bounds, ray
    /// and nearest-point queries work on the model-space triangles and need no device.
    /// </summary>
    public class AssimpModel : IRenderable, IDisposable
    {
        /// <summary>
        /// One mesh as drawn by one node: three corners per triangle, in model space.
        /// </summary>
        sealed class Part
        {
            public AssimpMeshData Mesh;
            public Vector3[] Positions;
            public Vector3[] Normals;
            public Vector2[] TexCoords;
            public Geometry<PositionNormalDiffuseTextured> Geometry;
            public DXTexture Texture;
        }

        readonly List<Part> parts = new List<Part>();
        readonly TextureCache textures = new TextureCache();
        readonly bool mipMapping;
        bool placedOnGround;
        BoundingSphere modelSpaceBS;
        Vector3 offsetFromCenterXZ;

        /// <summary>
        /// When true, Render binds each mesh's own texture to stage 0 through the renderer, in
        /// place of what the current effect bound; when false the effect's textures stay.
        /// </summary>
        public bool overrideHLSLTexturesViaRenderer;

        /// <summary>
        /// mipMapping decides how Preload loads the textures.
        /// </summary>
        public AssimpModel(AssimpModelData data, bool mipMapping)
        {
            this.mipMapping = mipMapping;
            AddNode(data.RootNode, Matrix.Scaling(data.Scaling, data.Scaling, data.Scaling));
            UpdateBounds();
        }

        /// <summary>
        /// The centre of the model's bounding box on the ground plane (Y is 0). Translating by its
        /// negative centres the model over its position.
        /// </summary>
        public Vector3 OffsetFromCenterXZ
        {
            get { return offsetFromCenterXZ; }
        }

        public BoundingSphere ModelSpaceBS
        {
            get { return modelSpaceBS; }
        }

        /// <summary>
        /// AssimpNode transforms are for column vectors, so they are transposed for SlimDX; a
        /// node's placement is its own transform followed by its parent's.
        /// </summary>
        void AddNode(AssimpNode node, Matrix parentTransform)
        {
            Matrix transform = Matrix.Transpose(node.Transformation) * parentTransform;
            Matrix normalTransform = Matrix.Transpose(Matrix.Invert(transform));
            foreach (var mesh in node.Meshes)
            {
                var part = new Part();
                part.Mesh = mesh;
                int count = mesh.Indices.Length;
                part.Positions = new Vector3[count];
                part.Normals = new Vector3[count];
                if (mesh.TexCoords != null)
                    part.TexCoords = new Vector2[count];
                for (int i = 0; i < count; i++)
                {
                    int index = mesh.Indices[i];
                    part.Positions[i] = Vector3.TransformCoordinate(mesh.Positions[index], transform);
                    if (mesh.Normals != null)
                    {
                        part.Normals[i] = Vector3.TransformNormal(mesh.Normals[index], normalTransform);
                        part.Normals[i].Normalize();
                    }
                    if (part.TexCoords != null)
                        part.TexCoords[i] = mesh.TexCoords[index];
                }
                if (mesh.Normals == null)
                {
                    // Without normals in the file each triangle gets its face normal.
                    for (int i = 0; i < count; i += 3)
                    {
                        Vector3 normal = Vector3.Cross(part.Positions[i + 1] - part.Positions[i], part.Positions[i + 2] - part.Positions[i]);
                        normal.Normalize();
                        part.Normals[i] = part.Normals[i + 1] = part.Normals[i + 2] = normal;
                    }
                }
                parts.Add(part);
            }
            foreach (var child in node.Children)
                AddNode(child, transform);
        }

        void UpdateBounds()
        {
            var points = new List<Vector3>();
            foreach (var part in parts)
                points.AddRange(part.Positions);
            if (points.Count == 0)
            {
                modelSpaceBS = new BoundingSphere(Vector3.Zero, 0);
                offsetFromCenterXZ = Vector3.Zero;
                return;
            }
            BoundingBox box = BoundingBox.FromPoints(points.ToArray());
            Vector3 center = (box.Minimum + box.Maximum) * 0.5f;
            // The sphere around the box centre reaches the farthest corner of any triangle.
            float radiusSquared = 0;
            foreach (var p in points)
                radiusSquared = Math.Max(radiusSquared, Vector3.DistanceSquared(p, center));
            modelSpaceBS = new BoundingSphere(center, (float)Math.Sqrt(radiusSquared));
            offsetFromCenterXZ = new Vector3(center.X, 0, center.Z);
        }

        /// <summary>
        /// Puts every mesh on the device, reporting the share done (0 to 1) after each. With
        /// loadTextures the textures are loaded too; a texture that can't be loaded leaves its mesh
        /// untextured and is named in message. With placeOnGround (once per model) every corner is
        /// raised by the ground height below it, so the model follows the ground.
        /// </summary>
        public void Preload(ResourcePool pool, Action<float> reportProgress, bool loadTextures, bool placeOnGround, IHeightDetermination ground, ref string message)
        {
            if (placeOnGround && ground != null && !placedOnGround)
            {
                foreach (var part in parts)
                    for (int i = 0; i < part.Positions.Length; i++)
                        part.Positions[i].Y += ground.GetHeight(part.Positions[i].X, part.Positions[i].Z);
                placedOnGround = true;
                UpdateBounds();
            }

            for (int p = 0; p < parts.Count; p++)
            {
                var part = parts[p];
                var vertices = new PositionNormalDiffuseTextured[part.Positions.Length];
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i].Position = part.Positions[i];
                    vertices[i].Normal = part.Normals[i];
                    vertices[i].Diffuse = part.Mesh.Diffuse;
                    if (part.TexCoords != null)
                    {
                        vertices[i].Tu = part.TexCoords[i].X;
                        vertices[i].Tv = part.TexCoords[i].Y;
                    }
                }
                if (part.Geometry != null)
                    part.Geometry.Dispose();
                part.Geometry = pool.CreateGeometry(vertices, Usage.WriteOnly, PrimitiveType.TriangleList);

                if (loadTextures && part.Mesh.TextureFile != null)
                    part.Texture = LoadTexture(pool, part.Mesh.TextureFile, ref message);

                if (reportProgress != null)
                    reportProgress((p + 1f) / parts.Count);
            }
        }

        /// <summary>
        /// Each file is loaded once per model, also when it failed.
        /// </summary>
        DXTexture LoadTexture(ResourcePool pool, string file, ref string message)
        {
            DXTexture texture;
            if (textures.TryGetValue(file, out texture))
                return texture;
            try
            {
                texture = pool.LoadTexture(file, mipMapping);
            }
            catch (FileNotFoundException)
            {
                message += "Texture not found: " + file + Environment.NewLine;
            }
            catch (SlimDXException e)
            {
                message += "Texture not loaded: " + file + " (" + e.Message + ")" + Environment.NewLine;
            }
            textures.Add(file, texture);
            return texture;
        }

        /// <summary>
        /// Draws the meshes that Preload put on the device; before Preload nothing is drawn.
        /// </summary>
        public void Render(Renderer renderer)
        {
            foreach (var part in parts)
            {
                if (part.Geometry == null)
                    continue;
                if (overrideHLSLTexturesViaRenderer)
                    renderer.SetTexture(0, part.Texture);
                part.Geometry.Render(renderer);
            }
        }

        /// <summary>
        /// The distance along the ray (in units of its direction) to the last triangle it passes
        /// through, ahead of its start; 0 when it meets none.
        /// </summary>
        public float GetFurthestIntersectionDistance(Ray ray)
        {
            float furthest = 0;
            foreach (var part in parts)
            {
                for (int i = 0; i < part.Positions.Length; i += 3)
                {
                    float distance;
                    if (IntersectTriangle(ref ray, ref part.Positions[i], ref part.Positions[i + 1], ref part.Positions[i + 2], out distance)
                        && distance > furthest)
                        furthest = distance;
                }
            }
            return furthest;
        }

        /// <summary>
        /// Moeller-Trumbore, for either winding.
        /// </summary>
        static bool IntersectTriangle(ref Ray ray, ref Vector3 a, ref Vector3 b, ref Vector3 c, out float distance)
        {
            distance = 0;
            Vector3 edge1 = b - a;
            Vector3 edge2 = c - a;
            Vector3 p = Vector3.Cross(ray.Direction, edge2);
            float det = Vector3.Dot(edge1, p);
            if (Math.Abs(det) < 1e-12f)
                return false;
            float invDet = 1f / det;
            Vector3 s = ray.Position - a;
            float u = Vector3.Dot(s, p) * invDet;
            if (u < 0 || u > 1)
                return false;
            Vector3 q = Vector3.Cross(s, edge1);
            float v = Vector3.Dot(ray.Direction, q) * invDet;
            if (v < 0 || u + v > 1)
                return false;
            distance = Vector3.Dot(edge2, q) * invDet;
            return distance >= 0;
        }

        /// <summary>
        /// The point of the model's surface nearest to point, in model space; point itself when the
        /// model has no triangles.
        /// </summary>
        public void GetNearestPoint(ref Vector3 point, out Vector3 nearest)
        {
            nearest = point;
            float best = float.MaxValue;
            var triangle = new Vector3[3];
            foreach (var part in parts)
            {
                for (int i = 0; i < part.Positions.Length; i += 3)
                {
                    triangle[0] = part.Positions[i];
                    triangle[1] = part.Positions[i + 1];
                    triangle[2] = part.Positions[i + 2];
                    Vector3 candidate;
                    MyMath.GetClosestPointOnTriangle(triangle, ref point, out candidate);
                    float distance = Vector3.DistanceSquared(candidate, point);
                    if (distance < best)
                    {
                        best = distance;
                        nearest = candidate;
                    }
                }
            }
        }

        /// <summary>
        /// Frees the vertex buffers and textures; a later Preload makes them again.
        /// </summary>
        public void Dispose()
        {
            foreach (var part in parts)
            {
                if (part.Geometry != null)
                    part.Geometry.Dispose();
                part.Geometry = null;
                part.Texture = null;
            }
            foreach (var texture in textures.Values)
                if (texture != null)
                    texture.Dispose();
            textures.Clear();
        }
    }
}
