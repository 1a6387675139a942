// Stand-in for AssimpNet 3.x (namespace Assimp, the old AssimpImporter API). The native assimp
// library can't be had here, so AssimpImporter reads one plain format of its own for real: the
// line-based "scenetext" format below. Any other file, and a malformed one, is refused with an
// AssimpException, as is a missing or unreadable file.
//
// Format: UTF-8 text, one statement per line, words separated by spaces or tabs, numbers with
// '.' as decimal point. Blank lines and lines starting with '#' are skipped. Names are one word.
//   scenetext 1                 first statement, always
//   material NAME               each block ends with a line "end"
//     diffuse R G B A           colour (default 1 1 1 1)
//     opacity O                 (default 1)
//     texture FILE NAME         diffuse texture: the rest of the line, kept as written
//   end
//   mesh NAME
//     material INDEX            index into the materials in file order (default 0)
//     v X Y Z                   vertex position (one or more)
//     n X Y Z                   normal: none, or one per vertex
//     t U V [W]                 texture coordinate, channel 0: none, or one per vertex
//     f I J K ...               face: 3 or more 0-based vertex indices (one or more faces)
//   end
//   node NAME PARENT            PARENT is "-" for the one root node, else an earlier node
//     matrix A1 A2 A3 A4 B1 B2 B3 B4 C1 C2 C3 C4 D1 D2 D3 D4
//                               local transform, row by row, translation in A4 B4 C4
//                               (default identity)
//     meshes I ...              indices into the meshes in file order
//   end
//   camera NAME                 NAME must be a node's name: that node places the camera
//     fov RADIANS               read back as Camera.FieldOfview (default 0.785398)
//   end
//   animation NAME
//     duration TICKS            (default 0)
//     tickspersecond TPS        (default 0)
//     channel NODE              starts a channel that moves node NODE
//     pos TIME X Y Z            position key of the current channel
//     rot TIME W X Y Z          rotation key (quaternion) of the current channel
//   end
// A file without nodes gets a root node "root" with all meshes. Meshes without any material get
// one default material. Node names must be unique.
//
// Example, a camera flying along X over a one-triangle ground:
//   scenetext 1
//   material ground
//     diffuse 0.2 0.6 0.2 1
//     texture textures\grass.png
//   end
//   mesh plane
//     v 0 0 0
//     v 10 0 0
//     v 0 0 10
//     n 0 1 0
//     n 0 1 0
//     n 0 1 0
//     f 0 1 2
//   end
//   node root -
//     meshes 0
//   end
//   node cam1 root
//     matrix 1 0 0 0  0 1 0 2  0 0 1 -5  0 0 0 1
//   end
//   camera cam1
//     fov 1.0
//   end
//   animation fly
//     duration 50
//     tickspersecond 25
//     channel cam1
//     pos 0 0 2 -5
//     pos 50 10 2 -5
//     rot 0 1 0 0 0
//     rot 50 1 0 0 0
//   end
//
// PostProcessSteps.MakeLeftHanded is applied (Z is mirrored: vertex positions and normals,
// position keys, node matrices conjugated with diag(1, 1, -1, 1), rotation keys (w, x, y, z) ->
// (w, -x, -y, z)); face winding is kept. No other step exists here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Assimp
{
    public sealed class AssimpImporter : IDisposable
    {
        public Scene ImportFile(string file)
        {
            return ImportFile(file, PostProcessSteps.None);
        }

        public Scene ImportFile(string file, PostProcessSteps postProcessFlags)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(file);
            }
            catch (Exception e)
            {
                if (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                {
                    throw new AssimpException("Error importing file: " + e.Message, e);
                }
                throw;
            }
            Scene scene = new SceneTextReader(file, lines).Read();
            if ((postProcessFlags & PostProcessSteps.MakeLeftHanded) != 0)
            {
                MakeLeftHanded(scene);
            }
            return scene;
        }

        public void Dispose()
        {
        }

        private static void MakeLeftHanded(Scene scene)
        {
            if (scene.Meshes != null)
            {
                foreach (Mesh mesh in scene.Meshes)
                {
                    MirrorZ(mesh.Vertices);
                    MirrorZ(mesh.Normals);
                }
            }
            MakeLeftHanded(scene.RootNode);
            if (scene.Animations != null)
            {
                foreach (Animation animation in scene.Animations)
                {
                    foreach (NodeAnimationChannel channel in animation.NodeAnimationChannels)
                    {
                        for (int i = 0; i < channel.PositionKeys.Length; i++)
                        {
                            channel.PositionKeys[i].Value.Z = -channel.PositionKeys[i].Value.Z;
                        }
                        for (int i = 0; i < channel.RotationKeys.Length; i++)
                        {
                            channel.RotationKeys[i].Value.X = -channel.RotationKeys[i].Value.X;
                            channel.RotationKeys[i].Value.Y = -channel.RotationKeys[i].Value.Y;
                        }
                    }
                }
            }
        }

        private static void MakeLeftHanded(Node node)
        {
            Matrix4x4 m = node.Transform;
            m.A3 = -m.A3;
            m.B3 = -m.B3;
            m.D3 = -m.D3;
            m.C1 = -m.C1;
            m.C2 = -m.C2;
            m.C4 = -m.C4;
            node.Transform = m;
            if (node.Children != null)
            {
                foreach (Node child in node.Children)
                {
                    MakeLeftHanded(child);
                }
            }
        }

        private static void MirrorZ(Vector3D[] vectors)
        {
            if (vectors != null)
            {
                for (int i = 0; i < vectors.Length; i++)
                {
                    vectors[i].Z = -vectors[i].Z;
                }
            }
        }
    }

    /// <summary>
    /// Reads the scenetext format into a Scene; every fault is an AssimpException naming the line.
    /// </summary>
    internal sealed class SceneTextReader
    {
        private readonly string file;
        private readonly string[] lines;
        private int lineIndex = -1;
        private string[] words;
        private readonly List<Material> materials = new List<Material>();
        private readonly List<Mesh> meshes = new List<Mesh>();
        private readonly List<Camera> cameras = new List<Camera>();
        private readonly List<Animation> animations = new List<Animation>();
        private readonly Dictionary<string, Node> nodes = new Dictionary<string, Node>();
        private readonly Dictionary<Node, List<Node>> children = new Dictionary<Node, List<Node>>();
        private readonly List<KeyValuePair<int, string>> nodeRefs = new List<KeyValuePair<int, string>>();
        private Node root;

        public SceneTextReader(string file, string[] lines)
        {
            this.file = file;
            this.lines = lines;
        }

        public Scene Read()
        {
            if (!Next() || words[0] != "scenetext")
            {
                throw new AssimpException("Error importing file: '" + file + "' is not a scenetext file.");
            }
            if (words.Length != 2 || words[1] != "1")
            {
                Fail("unsupported scenetext version");
            }
            while (Next())
            {
                switch (words[0])
                {
                    case "material":
                        ReadMaterial();
                        break;
                    case "mesh":
                        ReadMesh();
                        break;
                    case "node":
                        ReadNode();
                        break;
                    case "camera":
                        ReadCamera();
                        break;
                    case "animation":
                        ReadAnimation();
                        break;
                    default:
                        Fail("unknown statement '" + words[0] + "'");
                        break;
                }
            }
            return Finish();
        }

        private void ReadMaterial()
        {
            Args(1);
            Material material = new Material(words[1]);
            while (NextInBlock())
            {
                switch (words[0])
                {
                    case "diffuse":
                        material.ColorDiffuse = Color();
                        break;
                    case "opacity":
                        Args(1);
                        material.Opacity = Float(1);
                        break;
                    case "texture":
                        string line = lines[lineIndex].Trim();
                        if (words.Length < 2)
                        {
                            Fail("texture needs a file name");
                        }
                        material.TextureDiffuse = new TextureSlot { FilePath = line.Substring(7).Trim() };
                        break;
                    default:
                        Fail("unknown material statement '" + words[0] + "'");
                        break;
                }
            }
            materials.Add(material);
        }

        private void ReadMesh()
        {
            Args(1);
            Mesh mesh = new Mesh { Name = words[1] };
            List<Vector3D> vertices = new List<Vector3D>();
            List<Vector3D> normals = new List<Vector3D>();
            List<Vector3D> texCoords = new List<Vector3D>();
            List<Face> faces = new List<Face>();
            while (NextInBlock())
            {
                switch (words[0])
                {
                    case "material":
                        Args(1);
                        mesh.MaterialIndex = Int(1);
                        break;
                    case "v":
                        Args(3);
                        vertices.Add(Vector(1));
                        break;
                    case "n":
                        Args(3);
                        normals.Add(Vector(1));
                        break;
                    case "t":
                        if (words.Length != 3 && words.Length != 4)
                        {
                            Fail("expected 2 or 3 numbers");
                        }
                        texCoords.Add(new Vector3D(Float(1), Float(2), words.Length == 4 ? Float(3) : 0));
                        break;
                    case "f":
                        if (words.Length < 4)
                        {
                            Fail("a face needs 3 or more vertex indices");
                        }
                        uint[] indices = new uint[words.Length - 1];
                        for (int i = 0; i < indices.Length; i++)
                        {
                            indices[i] = (uint)Int(i + 1);
                        }
                        faces.Add(new Face { Indices = indices });
                        break;
                    default:
                        Fail("unknown mesh statement '" + words[0] + "'");
                        break;
                }
            }
            if (vertices.Count == 0 || faces.Count == 0)
            {
                Fail("mesh '" + mesh.Name + "' needs vertices and faces");
            }
            if ((normals.Count != 0 && normals.Count != vertices.Count) || (texCoords.Count != 0 && texCoords.Count != vertices.Count))
            {
                Fail("mesh '" + mesh.Name + "' needs one normal and texture coordinate per vertex, or none");
            }
            foreach (Face face in faces)
            {
                foreach (uint index in face.Indices)
                {
                    if (index >= vertices.Count)
                    {
                        Fail("mesh '" + mesh.Name + "' has a face index " + index + " past its " + vertices.Count + " vertices");
                    }
                }
            }
            mesh.Vertices = vertices.ToArray();
            mesh.Normals = normals.Count == 0 ? null : normals.ToArray();
            mesh.TexCoords = texCoords.Count == 0 ? null : texCoords.ToArray();
            mesh.Faces = faces.ToArray();
            meshes.Add(mesh);
        }

        private void ReadNode()
        {
            Args(2);
            string name = words[1];
            Node parent = null;
            if (nodes.ContainsKey(name))
            {
                Fail("node '" + name + "' is defined twice");
            }
            if (words[2] == "-")
            {
                if (root != null)
                {
                    Fail("a second root node");
                }
            }
            else if (!nodes.TryGetValue(words[2], out parent))
            {
                Fail("parent node '" + words[2] + "' is not defined before");
            }
            Node node = new Node(name);
            nodes.Add(name, node);
            children.Add(node, new List<Node>());
            if (parent == null)
            {
                root = node;
            }
            else
            {
                children[parent].Add(node);
            }
            List<int> meshIndices = new List<int>();
            while (NextInBlock())
            {
                switch (words[0])
                {
                    case "matrix":
                        Args(16);
                        node.Transform = new Matrix4x4
                        {
                            A1 = Float(1), A2 = Float(2), A3 = Float(3), A4 = Float(4),
                            B1 = Float(5), B2 = Float(6), B3 = Float(7), B4 = Float(8),
                            C1 = Float(9), C2 = Float(10), C3 = Float(11), C4 = Float(12),
                            D1 = Float(13), D2 = Float(14), D3 = Float(15), D4 = Float(16),
                        };
                        break;
                    case "meshes":
                        for (int i = 1; i < words.Length; i++)
                        {
                            meshIndices.Add(Int(i));
                        }
                        break;
                    default:
                        Fail("unknown node statement '" + words[0] + "'");
                        break;
                }
            }
            node.MeshIndices = meshIndices.Count == 0 ? null : meshIndices.ToArray();
        }

        private void ReadCamera()
        {
            Args(1);
            Camera camera = new Camera { Name = words[1], FieldOfview = 0.785398f };
            nodeRefs.Add(new KeyValuePair<int, string>(lineIndex, camera.Name));
            while (NextInBlock())
            {
                if (words[0] != "fov")
                {
                    Fail("unknown camera statement '" + words[0] + "'");
                }
                Args(1);
                camera.FieldOfview = Float(1);
            }
            cameras.Add(camera);
        }

        private void ReadAnimation()
        {
            Args(1);
            Animation animation = new Animation { Name = words[1] };
            List<NodeAnimationChannel> channels = new List<NodeAnimationChannel>();
            List<VectorKey> positions = null;
            List<QuaternionKey> rotations = null;
            while (NextInBlock())
            {
                switch (words[0])
                {
                    case "duration":
                        Args(1);
                        animation.DurationInTicks = Float(1);
                        break;
                    case "tickspersecond":
                        Args(1);
                        animation.TicksPerSecond = Float(1);
                        break;
                    case "channel":
                        Args(1);
                        EndChannel(channels, positions, rotations);
                        channels.Add(new NodeAnimationChannel { NodeName = words[1] });
                        nodeRefs.Add(new KeyValuePair<int, string>(lineIndex, words[1]));
                        positions = new List<VectorKey>();
                        rotations = new List<QuaternionKey>();
                        break;
                    case "pos":
                        Args(4);
                        if (positions == null)
                        {
                            Fail("a key before any channel");
                        }
                        positions.Add(new VectorKey { Time = Float(1), Value = Vector(2) });
                        break;
                    case "rot":
                        Args(5);
                        if (rotations == null)
                        {
                            Fail("a key before any channel");
                        }
                        rotations.Add(new QuaternionKey { Time = Float(1), Value = new Quaternion(Float(2), Float(3), Float(4), Float(5)) });
                        break;
                    default:
                        Fail("unknown animation statement '" + words[0] + "'");
                        break;
                }
            }
            EndChannel(channels, positions, rotations);
            animation.NodeAnimationChannels = channels.ToArray();
            animations.Add(animation);
        }

        private static void EndChannel(List<NodeAnimationChannel> channels, List<VectorKey> positions, List<QuaternionKey> rotations)
        {
            if (channels.Count > 0)
            {
                channels[channels.Count - 1].PositionKeys = positions.ToArray();
                channels[channels.Count - 1].RotationKeys = rotations.ToArray();
            }
        }

        private Scene Finish()
        {
            if (root == null)
            {
                if (nodes.Count > 0)
                {
                    throw new AssimpException("Error importing file: " + file + ": no root node.");
                }
                root = new Node("root");
                children.Add(root, new List<Node>());
                if (meshes.Count > 0)
                {
                    int[] all = new int[meshes.Count];
                    for (int i = 0; i < all.Length; i++)
                    {
                        all[i] = i;
                    }
                    root.MeshIndices = all;
                }
            }
            if (meshes.Count > 0 && materials.Count == 0)
            {
                materials.Add(new Material("DefaultMaterial"));
            }
            foreach (Mesh mesh in meshes)
            {
                if (mesh.MaterialIndex < 0 || mesh.MaterialIndex >= materials.Count)
                {
                    throw new AssimpException("Error importing file: " + file + ": mesh '" + mesh.Name + "' names material " + mesh.MaterialIndex + " of " + materials.Count + ".");
                }
            }
            foreach (KeyValuePair<Node, List<Node>> pair in children)
            {
                pair.Key.Children = pair.Value.Count == 0 ? null : pair.Value.ToArray();
                if (pair.Key.MeshIndices != null)
                {
                    foreach (int index in pair.Key.MeshIndices)
                    {
                        if (index < 0 || index >= meshes.Count)
                        {
                            throw new AssimpException("Error importing file: " + file + ": node '" + pair.Key.Name + "' names mesh " + index + " of " + meshes.Count + ".");
                        }
                    }
                }
            }
            foreach (KeyValuePair<int, string> reference in nodeRefs)
            {
                if (!nodes.ContainsKey(reference.Value))
                {
                    lineIndex = reference.Key;
                    Fail("no node named '" + reference.Value + "'");
                }
            }
            return new Scene
            {
                RootNode = root,
                Meshes = meshes.Count == 0 ? null : meshes.ToArray(),
                Materials = materials.Count == 0 ? null : materials.ToArray(),
                Cameras = cameras.Count == 0 ? null : cameras.ToArray(),
                Animations = animations.Count == 0 ? null : animations.ToArray(),
            };
        }

        /// <summary>
        /// Moves to the next statement; false at the end of the file.
        /// </summary>
        private bool Next()
        {
            while (++lineIndex < lines.Length)
            {
                string line = lines[lineIndex].Trim();
                if (line.Length > 0 && line[0] != '#')
                {
                    words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves to the next statement of a block; false at its "end".
        /// </summary>
        private bool NextInBlock()
        {
            if (!Next())
            {
                Fail("missing 'end'");
            }
            if (words[0] == "end")
            {
                Args(0);
                return false;
            }
            return true;
        }

        private void Args(int count)
        {
            if (words.Length != count + 1)
            {
                Fail("'" + words[0] + "' takes " + count + " values");
            }
        }

        private float Float(int word)
        {
            float value;
            if (!float.TryParse(words[word], NumberStyles.Float, CultureInfo.InvariantCulture, out value) || float.IsNaN(value) || float.IsInfinity(value))
            {
                Fail("'" + words[word] + "' is not a number");
            }
            return value;
        }

        private int Int(int word)
        {
            int value;
            if (!int.TryParse(words[word], NumberStyles.None, CultureInfo.InvariantCulture, out value))
            {
                Fail("'" + words[word] + "' is not an index");
            }
            return value;
        }

        private Vector3D Vector(int word)
        {
            return new Vector3D(Float(word), Float(word + 1), Float(word + 2));
        }

        private Color4D Color()
        {
            Args(4);
            return new Color4D(Float(1), Float(2), Float(3), Float(4));
        }

        private void Fail(string message)
        {
            throw new AssimpException("Error importing file: " + file + "(" + (lineIndex + 1) + "): " + message + ".");
        }
    }
}
