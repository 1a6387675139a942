using SlimDX;

namespace ZalraLix.Camera_System
{
    /// <summary>
    /// A spectator: standing at eye height Distance metres in front of the launch site (behind it
    /// when Invert is set) and looking at the point VerticalAngle metres above the site.
    /// </summary>
    public class StandardCamera : Camera
    {
        /// <summary>
        /// Height of the spectator's eyes above the ground.
        /// </summary>
        public const float EyeHeight = 1.7f;

        private bool invert;
        private float verticalAngle = 100f;
        private float distance = 350f;

        public bool Invert
        {
            get { return invert; }
            set { invert = value; }
        }

        /// <summary>
        /// Height above the site, in metres, of the point the camera looks at.
        /// </summary>
        public float VerticalAngle
        {
            get { return verticalAngle; }
            set { verticalAngle = value; }
        }

        /// <summary>
        /// Distance from the site along the ground, in metres.
        /// </summary>
        public float Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        protected override Vector3 GetPosition()
        {
            return new Vector3(0f, EyeHeight, invert ? distance : -distance);
        }

        protected override Vector3 GetTarget()
        {
            return new Vector3(0f, verticalAngle, 0f);
        }
    }
}
