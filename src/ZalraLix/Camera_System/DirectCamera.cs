using SlimDX;

namespace ZalraLix.Camera_System
{
    /// <summary>
    /// A camera given directly by its position and the point it looks at.
    /// </summary>
    public class DirectCamera : Camera
    {
        private Vector3 position = new Vector3(0f, 40f, -350f);
        private Vector3 target = Vector3.Zero;

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 Target
        {
            get { return target; }
            set { target = value; }
        }

        /// <summary>
        /// Vertical field of view in radians.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public float VerticalFOV
        {
            get { return VerticalFov; }
            set { VerticalFov = value; }
        }

        protected override Vector3 GetPosition()
        {
            return position;
        }

        protected override Vector3 GetTarget()
        {
            return target;
        }
    }
}
