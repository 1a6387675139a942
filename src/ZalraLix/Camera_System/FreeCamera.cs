using System;
using System.Diagnostics;
using System.Windows.Forms;
using SlimDX;

namespace ZalraLix.Camera_System
{
    /// <summary>
    /// A camera steered by hand: dragging turns it around its position, moving takes the position
    /// and the focus along together.
    /// </summary>
    public class FreeCamera : Camera
    {
        /// <summary>
        /// Radians turned per pixel dragged.
        /// </summary>
        private const float DragSensitivity = 0.005f;

        /// <summary>
        /// How close to straight up or down the camera may look, in radians from the vertical.
        /// </summary>
        private const float MinimumPolarAngle = 0.02f;

        /// <summary>
        /// Units ProcessInput moves per second; with Shift five times as many.
        /// </summary>
        private const float KeyMoveSpeed = 50f;

        /// <summary>
        /// Longest time one ProcessInput call moves for, in seconds, so a stalled frame does not
        /// make the camera jump.
        /// </summary>
        private const double MaximumInputStep = 0.1;

        private readonly Stopwatch inputClock = new Stopwatch();

        private Vector3 position = new Vector3(0f, 40f, -350f);
        private Vector3 focus = new Vector3(0f, 100f, 0f);

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// The point the camera looks at.
        /// </summary>
        public Vector3 Focus
        {
            get { return focus; }
            set { focus = value; }
        }

        /// <summary>
        /// Turns the view: dx pixels to the right turn it right, dy pixels down turn it down. The
        /// focus keeps its distance from the camera.
        /// </summary>
        public void DragFocus(int dx, int dy)
        {
            Vector3 view = focus - position;
            float length = view.Length();
            if (length == 0f)
            {
                view = new Vector3(0f, 0f, 1f);
                length = 1f;
            }
            // Yaw around the vertical, polar angle from straight up.
            double yaw = Math.Atan2(view.X, view.Z) + dx * DragSensitivity;
            double polar = Math.Acos(Math.Max(-1f, Math.Min(1f, view.Y / length))) + dy * DragSensitivity;
            polar = Math.Max(MinimumPolarAngle, Math.Min(Math.PI - MinimumPolarAngle, polar));
            Vector3 turned = new Vector3((float)(Math.Sin(polar) * Math.Sin(yaw)), (float)Math.Cos(polar), (float)(Math.Sin(polar) * Math.Cos(yaw)));
            focus = position + turned * length;
        }

        /// <summary>
        /// Moves the camera and its focus forward (along the view, kept level), to the right and
        /// up by the given distances.
        /// </summary>
        public void MoveCameraAndFocus(float forward, float right, float up)
        {
            Vector3 view = focus - position;
            Vector3 level = new Vector3(view.X, 0f, view.Z);
            if (level.LengthSquared() == 0f)
            {
                level = new Vector3(0f, 0f, 1f);
            }
            level.Normalize();
            // Direct3D's space is left-handed, so right is up x forward.
            Vector3 side = Vector3.Cross(new Vector3(0f, 1f, 0f), level);
            Vector3 move = level * forward + side * right + new Vector3(0f, up, 0f);
            position += move;
            focus += move;
        }

        /// <summary>
        /// Moves the camera by the keys held down (keyState tells whether a key is down) for the
        /// time since the last call: W and S forward and back, A and D left and right, R and F up
        /// and down. The first call only starts the clock.
        /// </summary>
        public void ProcessInput(Func<Keys, bool> keyState)
        {
            double elapsed = Math.Min(inputClock.Elapsed.TotalSeconds, MaximumInputStep);
            inputClock.Restart();
            float step = (float)elapsed * KeyMoveSpeed * (keyState(Keys.ShiftKey) ? 5f : 1f);
            float forward = keyState(Keys.W) ? step : (keyState(Keys.S) ? -step : 0f);
            float right = keyState(Keys.D) ? step : (keyState(Keys.A) ? -step : 0f);
            float up = keyState(Keys.R) ? step : (keyState(Keys.F) ? -step : 0f);
            if (forward != 0f || right != 0f || up != 0f)
            {
                MoveCameraAndFocus(forward, right, up);
            }
        }

        protected override Vector3 GetPosition()
        {
            return position;
        }

        protected override Vector3 GetTarget()
        {
            return focus;
        }
    }
}
