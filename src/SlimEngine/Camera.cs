using SlimDX;

namespace SlimEngine
{
    /// <summary>
    /// A perspective camera looking from position at target, in Direct3D's left-handed space with
    /// Y up.
    /// </summary>
    public class Camera
    {
        public Vector3 position;
        public Vector3 target;

        /// <summary>
        /// Vertical field of view in radians.
        /// </summary>
        public float VerticalFov = MyMath.PI / 4f;
        public float nearClip = 1f;
        public float farClip = 10000f;

        /// <summary>
        /// Applied after the view matrix, e.g. Scaling(1, -1, 1) to render upside down.
        /// </summary>
        public Matrix AdditionalScaleMatrix = Matrix.Identity;

        static readonly Vector3 worldUp = new Vector3(0f, 1f, 0f);

        /// <summary>
        /// Looks from 10 units in front of the origin at the origin.
        /// </summary>
        public Camera()
            : this(new Vector3(0f, 0f, -10f), Vector3.Zero)
        {
        }

        public Camera(Vector3 position, Vector3 target)
        {
            SetParameters(position, target);
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 WorldUpVector
        {
            get { return worldUp; }
        }

        /// <summary>
        /// The normalized viewing direction; zero when position and target coincide.
        /// </summary>
        public Vector3 Direction
        {
            get
            {
                Vector3 d = target - position;
                if (d.LengthSquared() > 0f)
                    d.Normalize();
                return d;
            }
        }

        public void SetParameters(Vector3 position, Vector3 target)
        {
            this.position = position;
            this.target = target;
        }

        public Matrix GetView()
        {
            Vector3 up = worldUp;
            // Looking straight up or down leaves no direction for the up vector; Z is taken then.
            Vector3 side = Vector3.Cross(up, target - position);
            if (side.LengthSquared() < 1e-12f)
                up = new Vector3(0f, 0f, 1f);
            return Matrix.LookAtLH(position, target, up) * AdditionalScaleMatrix;
        }

        /// <summary>
        /// The projection for a target of width x height pixels.
        /// </summary>
        public Matrix GetProjection(int width, int height)
        {
            float aspect = height == 0 ? 1f : (float)width / height;
            return Matrix.PerspectiveFovLH(VerticalFov, aspect, nearClip, farClip);
        }

        public Matrix GetViewProjection(int width, int height)
        {
            return GetView() * GetProjection(width, height);
        }
    }
}
