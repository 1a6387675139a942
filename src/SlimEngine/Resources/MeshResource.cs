using SlimDX.Direct3D9;

namespace SlimEngine.Resources
{
    /// <summary>
    /// Owns a D3DX mesh made by ResourcePool.CreateMesh. The mesh cannot be made again from its
    /// data, so Load keeps whatever is there.
    /// </summary>
    public class MeshResource : Resource
    {
        public Mesh Mesh { get; private set; }

        public MeshResource(Mesh mesh)
            : base("Mesh")
        {
            Mesh = mesh;
        }

        public override void Dispose()
        {
            if (Mesh != null) Mesh.Dispose();
            Mesh = null;
            base.Dispose();
        }
    }
}
