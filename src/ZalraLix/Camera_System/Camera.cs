using System;
using System.Xml.Serialization;
using SlimDX;
using SlimEngine;

namespace ZalraLix.Camera_System
{
    /// <summary>
    /// A camera of the show: where it stands, what it looks at and its vertical field of view.
    /// Subclasses work the position and target out from their own settings; Activate puts the
    /// camera on the renderer. Saved with the choreography, so the subclasses are listed here.
    /// </summary>
    [XmlInclude(typeof(StandardCamera))]
    [XmlInclude(typeof(HelicopterCamera))]
    [XmlInclude(typeof(FreeCamera))]
    [XmlInclude(typeof(TopviewCamera))]
    [XmlInclude(typeof(DirectCamera))]
    public abstract class Camera
    {
        /// <summary>
        /// 45 degrees, in radians.
        /// </summary>
        public const float DefaultVerticalFov = MyMath.PI / 4f;

        private float verticalFov = DefaultVerticalFov;

        /// <summary>
        /// Vertical field of view in radians.
        /// </summary>
        public float VerticalFov
        {
            get { return verticalFov; }
            set { verticalFov = value; }
        }

        /// <summary>
        /// The camera of a new show.
        /// </summary>
        public static Camera CreateDefault()
        {
            return new StandardCamera();
        }

        protected abstract Vector3 GetPosition();

        protected abstract Vector3 GetTarget();

        /// <summary>
        /// The camera amount of the way from this one to other, as a camera looking from the
        /// interpolated position at the interpolated target: 0 gives this camera, 1 (or more, or
        /// NaN) gives other.
        /// </summary>
        public Camera Interpolate(Camera other, float amount)
        {
            float t = float.IsNaN(amount) ? 1f : Math.Max(0f, Math.Min(1f, amount));
            DirectCamera result = new DirectCamera();
            result.Position = Vector3.Lerp(GetPosition(), other.GetPosition(), t);
            result.Target = Vector3.Lerp(GetTarget(), other.GetTarget(), t);
            result.VerticalFov = VerticalFov + (other.VerticalFov - VerticalFov) * t;
            return result;
        }

        /// <summary>
        /// Whether a move can blend between the two cameras: both have to be of the same kind.
        /// </summary>
        public bool ModeEquals(Camera other)
        {
            return other != null && other.GetType() == GetType();
        }

        /// <summary>
        /// Puts the camera on the renderer the binding belongs to.
        /// </summary>
        internal void Activate(SegmentEmitter binding)
        {
            binding.AddSegment(GetPosition(), GetTarget(), VerticalFov);
        }

        /// <summary>
        /// Puts the camera on the renderer for a view drawn into its own target.
        /// </summary>
        internal void Attach(SegmentEmitter binding)
        {
            Activate(binding);
        }
    }
}
