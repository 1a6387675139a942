using System;
using SlimDX;

namespace ZalraLix.Camera_System
{
    /// <summary>
    /// A view from the air: Height metres up, Distance metres from the launch site in the
    /// direction Angle (degrees, 0 in front of the site, turning to the right), looking at the
    /// point TargetHeight metres above the site.
    /// </summary>
    public class HelicopterCamera : Camera
    {
        private float angle;
        private float distance = 400f;
        private float height = 150f;
        private float targetHeight = 100f;

        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        public float Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        public float TargetHeight
        {
            get { return targetHeight; }
            set { targetHeight = value; }
        }

        protected override Vector3 GetPosition()
        {
            double radians = angle * Math.PI / 180.0;
            return new Vector3((float)(Math.Sin(radians) * distance), height, (float)(-Math.Cos(radians) * distance));
        }

        protected override Vector3 GetTarget()
        {
            return new Vector3(0f, targetHeight, 0f);
        }
    }
}
