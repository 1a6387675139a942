// Stand-in for AssimpNet 3.x (namespace Assimp): the scene data that AssimpImporter returns.
// Written from its callers. Collections that are empty are null, as the callers' null checks
// expect; the file format and the importer are in AssimpImporter.cs.
using System;

namespace Assimp
{
    public sealed class Scene
    {
        public Node RootNode { get; internal set; }
        public Mesh[] Meshes { get; internal set; }
        public Material[] Materials { get; internal set; }
        public Camera[] Cameras { get; internal set; }
        public Animation[] Animations { get; internal set; }
    }

    public sealed class Node
    {
        internal Node(string name)
        {
            Name = name;
            Transform = Matrix4x4.Identity;
        }

        public string Name { get; private set; }
        public Node[] Children { get; internal set; }
        public int[] MeshIndices { get; internal set; }

        /// <summary>
        /// Local transform; translation is in A4, B4, C4 (column vectors).
        /// </summary>
        public Matrix4x4 Transform { get; internal set; }

        /// <summary>
        /// This node or the first descendant (depth first) of the given name, or null.
        /// </summary>
        public Node FindNode(string name)
        {
            if (Name == name)
            {
                return this;
            }
            if (Children != null)
            {
                foreach (Node child in Children)
                {
                    Node found = child.FindNode(name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }

    public sealed class Mesh
    {
        internal Vector3D[] TexCoords;

        public string Name { get; internal set; }
        public int MaterialIndex { get; internal set; }
        public Vector3D[] Vertices { get; internal set; }
        public int VertexCount { get { return Vertices.Length; } }

        /// <summary>
        /// One per vertex, or null when the file gives none.
        /// </summary>
        public Vector3D[] Normals { get; internal set; }
        public bool HasNormals { get { return Normals != null; } }
        public Face[] Faces { get; internal set; }

        /// <summary>
        /// Only channel 0 exists; U, V (and W) are in X, Y (and Z).
        /// </summary>
        public bool HasTextureCoords(int channel)
        {
            return channel == 0 && TexCoords != null;
        }

        public Vector3D[] GetTextureCoords(int channel)
        {
            return channel == 0 ? TexCoords : null;
        }
    }

    public sealed class Face
    {
        public uint[] Indices { get; internal set; }
    }

    public sealed class Material
    {
        internal Material(string name)
        {
            Name = name;
            ColorDiffuse = new Color4D(1, 1, 1, 1);
            Opacity = 1;
        }

        public string Name { get; private set; }
        public Color4D ColorDiffuse { get; internal set; }
        public float Opacity { get; internal set; }
        public bool HasTextureDiffuse { get { return TextureDiffuse.FilePath != null; } }

        /// <summary>
        /// The diffuse texture's file name as written in the file, not resolved.
        /// </summary>
        public TextureSlot TextureDiffuse { get; internal set; }
    }

    public struct TextureSlot
    {
        public string FilePath;
    }

    public sealed class Camera
    {
        public string Name { get; internal set; }

        /// <summary>
        /// In radians, as written in the file (the callers take it as the full horizontal angle).
        /// </summary>
        public float FieldOfview { get; internal set; }
    }

    public sealed class Animation
    {
        public string Name { get; internal set; }
        public double DurationInTicks { get; internal set; }
        public double TicksPerSecond { get; internal set; }

        /// <summary>
        /// Never null; empty when the animation has no channel.
        /// </summary>
        public NodeAnimationChannel[] NodeAnimationChannels { get; internal set; }
    }

    public sealed class NodeAnimationChannel
    {
        public string NodeName { get; internal set; }
        public VectorKey[] PositionKeys { get; internal set; }
        public int PositionKeyCount { get { return PositionKeys.Length; } }
        public QuaternionKey[] RotationKeys { get; internal set; }
        public int RotationKeyCount { get { return RotationKeys.Length; } }
    }

    public struct VectorKey
    {
        public double Time;
        public Vector3D Value;
    }

    public struct QuaternionKey
    {
        public double Time;
        public Quaternion Value;
    }

    public struct Vector3D
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3D(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Color4D
    {
        public float R;
        public float G;
        public float B;
        public float A;

        public Color4D(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }
    }

    public struct Quaternion
    {
        public float W;
        public float X;
        public float Y;
        public float Z;

        public Quaternion(float w, float x, float y, float z)
        {
            W = w;
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// Row-major 4x4 matrix for column vectors: rows A..D, columns 1..4, translation in A4, B4, C4.
    /// </summary>
    public struct Matrix4x4
    {
        public float A1, A2, A3, A4;
        public float B1, B2, B3, B4;
        public float C1, C2, C3, C4;
        public float D1, D2, D3, D4;

        internal static Matrix4x4 Identity
        {
            get { return new Matrix4x4 { A1 = 1, B2 = 1, C3 = 1, D4 = 1 }; }
        }

        /// <summary>
        /// Splits the matrix into rotation and translation, taking the upper 3x3 as a pure
        /// rotation (no scaling).
        /// </summary>
        public void DecomposeNoScaling(out Quaternion rotation, out Vector3D translation)
        {
            translation = new Vector3D(A4, B4, C4);
            float trace = A1 + B2 + C3;
            float s;
            if (trace > 0)
            {
                s = (float)Math.Sqrt(trace + 1) * 2;
                rotation = new Quaternion(0.25f * s, (C2 - B3) / s, (A3 - C1) / s, (B1 - A2) / s);
            }
            else if (A1 > B2 && A1 > C3)
            {
                s = (float)Math.Sqrt(1 + A1 - B2 - C3) * 2;
                rotation = new Quaternion((C2 - B3) / s, 0.25f * s, (A2 + B1) / s, (A3 + C1) / s);
            }
            else if (B2 > C3)
            {
                s = (float)Math.Sqrt(1 + B2 - A1 - C3) * 2;
                rotation = new Quaternion((A3 - C1) / s, (A2 + B1) / s, 0.25f * s, (B3 + C2) / s);
            }
            else
            {
                s = (float)Math.Sqrt(1 + C3 - A1 - B2) * 2;
                rotation = new Quaternion((B1 - A2) / s, (A3 + C1) / s, (B3 + C2) / s, 0.25f * s);
            }
        }
    }

    [Flags]
    public enum PostProcessSteps
    {
        None = 0,
        MakeLeftHanded = 0x4,
    }

    public class AssimpException : Exception
    {
        public AssimpException(string message)
            : base(message)
        {
        }

        public AssimpException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
