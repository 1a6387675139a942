/*
 * Extension and static helpers that turn Assimp math and color values into their SlimDX
 * equivalents, copying fields one by one.
 */
using Assimp;

namespace SlimEngineAssimp
{
    static class AssimpUtility
    {
        public static SlimDX.Vector3 ToVector(this Vector3D vector)
        {
            return new SlimDX.Vector3(vector.X, vector.Y, vector.Z);
        }

        /// <summary>
        /// Each component is multiplied by the factor; for example, (1, 2, 3) scaled by 0.5 gives
        /// (0.5, 1, 1.5).
        /// </summary>
        public static SlimDX.Vector3 ToVector(Vector3D vector, float scaling)
        {
            return new SlimDX.Vector3(vector.X * scaling, vector.Y * scaling, vector.Z * scaling);
        }

        /// <summary>
        /// Copies the elements directly, with Assimp row A going to SlimDX row 1 through row D
        /// going to row 4, and applies no transpose.
        /// </summary>
        public static SlimDX.Matrix ToMatrix(Matrix4x4 aimat)
        {
            return new SlimDX.Matrix()
            {
                M11 = aimat.A1,
                M12 = aimat.A2,
                M13 = aimat.A3,
                M14 = aimat.A4,
                M21 = aimat.B1,
                M22 = aimat.B2,
                M23 = aimat.B3,
                M24 = aimat.B4,
                M31 = aimat.C1,
                M32 = aimat.C2,
                M33 = aimat.C3,
                M34 = aimat.C4,
                M41 = aimat.D1,
                M42 = aimat.D2,
                M43 = aimat.D3,
                M44 = aimat.D4,
            };
        }

        public static SlimDX.Color4 ToColor(Color4D c)
        {
            // Alpha goes first, matching the argument order of the SlimDX Color4 constructor.
            return new SlimDX.Color4(c.A, c.R, c.G, c.B);
        }

        internal static SlimDX.Quaternion ToQuaternion(this Assimp.Quaternion quaternion)
        {
            // Components are copied by name, so the W part stays in the last position.
            return new SlimDX.Quaternion(quaternion.X, quaternion.Y, quaternion.Z, quaternion.W);
        }
    }
}
