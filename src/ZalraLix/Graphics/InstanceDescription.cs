using SlimDX;
using SlimDX.Direct3D9;

namespace ZalraLix.Graphics {
    /// <summary>
    /// contains information about the position and rotation of an instance
    /// </summary>
    struct InstanceDescription {
        /// <summary>
        /// equals a world transformation matrix without scaling
        /// </summary>
        public Matrix Transformation;
    }
}
