using System;
using SlimDX;

namespace ZalraLix.Camera_System
{
    /// <summary>
    /// A camera high above the site looking straight down; Center is where it is, its height the
    /// zoom.
    /// </summary>
    public class TopviewCamera : Camera
    {
        /// <summary>
        /// The camera does not go lower than this above the ground.
        /// </summary>
        public const float MinimumHeight = 1f;

        private Vector3 center = new Vector3(0f, 300f, 0f);

        public Vector3 Center
        {
            get { return center; }
            set { center = value; }
        }

        /// <summary>
        /// Moves the camera; down no further than MinimumHeight.
        /// </summary>
        public void Translate(Vector3 offset)
        {
            center += offset;
            center.Y = Math.Max(MinimumHeight, center.Y);
        }

        protected override Vector3 GetPosition()
        {
            return center;
        }

        protected override Vector3 GetTarget()
        {
            return new Vector3(center.X, 0f, center.Z);
        }
    }
}
