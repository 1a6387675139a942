using System;
using System.Xml.Serialization;
using SlimDX;

namespace ZalraLix.Choreography_Data_Model
{
    /// <summary>
    /// The tilt of a mortar as three angles in radians, composed like SlimEngine.Rotation3: AngleZ
    /// tilts sideways, AngleX tilts forward and AngleY turns the tilted tube about the vertical.
    /// A value: the methods return new rotations. A default value (as read from files older than
    /// the rotation) has InitializedCheck false.
    /// </summary>
    [Serializable]
    public struct MortarRotation3 : IEquatable<MortarRotation3>
    {
        private float angleX;
        private float angleY;
        private float angleZ;
        private bool initialized;

        public MortarRotation3(float angleX, float angleY, float angleZ)
        {
            this.angleX = angleX;
            this.angleY = angleY;
            this.angleZ = angleZ;
            this.initialized = true;
        }

        /// <summary>
        /// A mortar tilted sideways by the given angle.
        /// </summary>
        public static MortarRotation3 FromAngle(float angleZ)
        {
            return new MortarRotation3(0, 0, angleZ);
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

        /// <summary>
        /// Set by the constructors and saved with the angles.
        /// </summary>
        public bool InitializedCheck
        {
            get { return initialized; }
            set { initialized = value; }
        }

        [XmlIgnore]
        public Matrix Matrix
        {
            get { return SlimEngine.Rotation3.GetMatrix(angleX, angleY, angleZ); }
        }

        public MortarRotation3 Clone()
        {
            return this;
        }

        /// <summary>
        /// An upright mortar.
        /// </summary>
        public MortarRotation3 Reset()
        {
            return new MortarRotation3(0, 0, 0);
        }

        /// <summary>
        /// The rotation mirrored at the plane X = 0, for positions whose X is negated: the tilts
        /// about Z and Y change sign, the tilt about X stays.
        /// </summary>
        public MortarRotation3 Mirror()
        {
            return new MortarRotation3(angleX, -angleY, -angleZ);
        }

        public bool Equals(MortarRotation3 other)
        {
            return angleX == other.angleX && angleY == other.angleY && angleZ == other.angleZ && initialized == other.initialized;
        }

        public override bool Equals(object obj)
        {
            return obj is MortarRotation3 && Equals((MortarRotation3)obj);
        }

        public override int GetHashCode()
        {
            return angleX.GetHashCode() ^ (angleY.GetHashCode() * 397) ^ (angleZ.GetHashCode() * 17);
        }

        public static bool operator ==(MortarRotation3 left, MortarRotation3 right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(MortarRotation3 left, MortarRotation3 right)
        {
            return !left.Equals(right);
        }
    }
}
