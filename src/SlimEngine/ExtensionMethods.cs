using System;
using System.Drawing;
using SlimDX;

namespace SlimEngine
{
    /// <summary>
    /// Conversions between SlimDX vectors, colors and System.Drawing types.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// The ground-plane part of a position: X and Z.
        /// </summary>
        public static PointF TakeXZ(this Vector3 v)
        {
            return new PointF(v.X, v.Z);
        }

        public static Vector2 TakeXZToVec2(this Vector3 v)
        {
            return new Vector2(v.X, v.Z);
        }

        /// <summary>
        /// Drops Z, e.g. of a projected screen position.
        /// </summary>
        public static Vector2 ToVector2(this Vector3 v)
        {
            return new Vector2(v.X, v.Y);
        }

        public static Vector2 ToVector2(this PointF p)
        {
            return new Vector2(p.X, p.Y);
        }

        public static PointF ToPointF(this Vector2 v)
        {
            return new PointF(v.X, v.Y);
        }

        /// <summary>
        /// X as width, Y as height.
        /// </summary>
        public static SizeF ToSizeF(this Vector2 v)
        {
            return new SizeF(v.X, v.Y);
        }

        /// <summary>
        /// Drops W without dividing by it.
        /// </summary>
        public static Vector3 TakeXYZ(this Vector4 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// X, Y, Z, W as red, green, blue, alpha.
        /// </summary>
        public static Color4 ToColor4(this Vector4 v)
        {
            return new Color4(v.W, v.X, v.Y, v.Z);
        }

        /// <summary>
        /// X, Y, Z as red, green, blue.
        /// </summary>
        public static Color3 ToColor3(this Vector3 v)
        {
            return new Color3(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// True when all bits of flag are set in value.
        /// </summary>
        public static bool Has<T>(this Enum value, T flag)
        {
            long f = Convert.ToInt64(flag);
            return (Convert.ToInt64(value) & f) == f;
        }
    }
}
