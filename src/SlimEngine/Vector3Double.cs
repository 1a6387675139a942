using System;
using System.Globalization;
using SlimDX;

namespace SlimEngine
{
    /// <summary>
    /// A three-component vector in double precision, for integrating flights over many small steps
    /// without the rounding drift of floats. It converts to and from SlimDX's Vector3 implicitly.
    /// </summary>
    [Serializable]
    public struct Vector3Double : IEquatable<Vector3Double>
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3Double(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3Double Zero
        {
            // The default struct has every component zero.
            get { return new Vector3Double(); }
        }

        public double Length()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public double LengthSquared()
        {
            return X * X + Y * Y + Z * Z;
        }

        /// <summary>
        /// Scales the vector to length 1. A zero vector is left as it is, since it has no
        /// direction.
        /// </summary>
        public void Normalize()
        {
            double length = Length();
            // A zero vector is skipped because dividing by a zero length would turn every
            // component into NaN.
            if (length != 0)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
        }

        public static Vector3Double operator +(Vector3Double left, Vector3Double right)
        {
            return new Vector3Double(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        }

        public static Vector3Double operator -(Vector3Double left, Vector3Double right)
        {
            return new Vector3Double(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        }

        public static Vector3Double operator -(Vector3Double value)
        {
            return new Vector3Double(-value.X, -value.Y, -value.Z);
        }

        public static Vector3Double operator *(Vector3Double value, double scale)
        {
            return new Vector3Double(value.X * scale, value.Y * scale, value.Z * scale);
        }

        public static Vector3Double operator *(double scale, Vector3Double value)
        {
            return value * scale;
        }

        public static Vector3Double operator /(Vector3Double value, double scale)
        {
            return new Vector3Double(value.X / scale, value.Y / scale, value.Z / scale);
        }

        public static bool operator ==(Vector3Double left, Vector3Double right)
        {
            // Components are compared exactly, with no tolerance, so values that differ only by
            // rounding count as unequal.
            return left.X == right.X && left.Y == right.Y && left.Z == right.Z;
        }

        public static bool operator !=(Vector3Double left, Vector3Double right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Narrows each component to float.
        /// </summary>
        public static implicit operator Vector3(Vector3Double value)
        {
            // Narrowing loses precision: 16777217.0 becomes 16777216f, because a float holds only
            // 24 significant bits.
            return new Vector3((float)value.X, (float)value.Y, (float)value.Z);
        }

        public static implicit operator Vector3Double(Vector3 value)
        {
            // Widening from float is exact, so a round trip through Vector3 returns the same float
            // values.
            return new Vector3Double(value.X, value.Y, value.Z);
        }

        public bool Equals(Vector3Double other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3Double && Equals((Vector3Double)obj);
        }

        public override int GetHashCode()
        {
            // Y and Z get different multipliers so that swapped components, like (1,2,0) and
            // (2,1,0), usually hash differently.
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 17);
        }

        public override string ToString()
        {
            // The invariant culture keeps the decimal point fixed whatever the machine's locale.
            return string.Format(CultureInfo.InvariantCulture, "X:{0} Y:{1} Z:{2}", X, Y, Z);
        }
    }
}
