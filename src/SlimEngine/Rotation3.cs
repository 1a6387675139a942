using System;
using System.Xml.Serialization;
using SlimDX;

namespace SlimEngine
{
    /// <summary>
    /// A rotation given by three angles in radians, about X, Y and Z. Applied to a point it turns
    /// about Z first, then X, then Y, so AngleY turns the already tilted object about the
    /// vertical.
    /// </summary>
    [Serializable]
    public struct Rotation3
    {
        private float angleX;
        private float angleY;
        private float angleZ;

        public Rotation3(float angleX, float angleY, float angleZ)
        {
            this.angleX = angleX;
            this.angleY = angleY;
            this.angleZ = angleZ;
        }

        public float AngleX
        {
            get { return angleX; }
            set { angleX = value; }
        }

        public float AngleY
        {
            get { return angleY; }
            set { angleY = value; }
        }

        public float AngleZ
        {
            get { return angleZ; }
            set { angleZ = value; }
        }

        [XmlIgnore]
        public Matrix Matrix
        {
            get { return GetMatrix(angleX, angleY, angleZ); }
        }

        internal static Matrix GetMatrix(float angleX, float angleY, float angleZ)
        {
            return Matrix.RotationZ(angleZ) * Matrix.RotationX(angleX) * Matrix.RotationY(angleY);
        }
    }
}
