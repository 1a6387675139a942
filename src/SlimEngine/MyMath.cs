using System;
using System.Collections.Generic;
using SlimDX;
using System.Drawing;

namespace SlimEngine
{
    public static class MyMath
    {
        public const float PI = 3.1415927f;

        /// <summary>
        /// A full turn, 2 * PI.
        /// </summary>
        public const float PI2 = PI * 2f;

        /// <summary>
        /// Number format for distances shown in metres: at most one decimal, e.g. 12.46 gives
        /// "12.5" and 12 gives "12".
        /// </summary>
        public const string DistanceFormat = "0.#";

        /// <summary>
        /// Both fields sit at offset 0, so writing one and reading the other reinterprets the
        /// float's bits as an int without unsafe code.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        private struct FloatIntUnion
        {
            [System.Runtime.InteropServices.FieldOffset(0)]
            public float f;

            [System.Runtime.InteropServices.FieldOffset(0)]
            public int tmp;
        }

        public static float Sqrt2(float z)
        {
            if (z == 0.0f) return 0.0f;

            MyMath.FloatIntUnion u;

            u.tmp = 0;
            float xhalf = 0.5f * z;
            u.f = z;
            u.tmp = 0x5f375a86 - (u.tmp >> 1);
            // One Newton step on the bit-level estimate of 1 / sqrt(z). The result remains an
            // approximation, not an exact value.
            u.f = u.f * (1.5f - xhalf * u.f * u.f);
            // Multiplying an estimate of 1 / sqrt(z) by z gives an estimate of sqrt(z).
            return u.f * z;
        }

        /// <summary>
        /// Linear mapping function, taken over from slimdx.
        /// </summary>
        public static float Lerp(float x0, float y0, float x1, float y1, float x)
        {
            // Equal x bounds would divide by zero, so y0 is returned instead.
            if (x0 == x1)
                return (float)y0;

            // No clamping: an x outside x0..x1 extrapolates. Lerp(0, 10, 2, 20, 1) gives 15.
            return y0 + (((((float)x) - ((float)x0)) * ((float)y1 - (float)y0)) / ((float)x1 - (float)x0));
        }

        public static float Lerp(float y0, float y1, float x)
        {
            // x = 0 gives y0 and x = 1 gives y1; Lerp(2, 4, 0.25) gives 2.5.
            return Lerp(0, y0, 1, y1, x);
        }

        public static float RadToDegree(float angle)
        {
            return angle * (180.0f / MyMath.PI);
        }

        public static float DegreeToRad(float angle)
        {
            return angle * (MyMath.PI / 180.0f);
        }

        /// <summary>
        /// Horizontal angle 0 points along +Z and PI/2 along +X. Vertical angle 0 stays in the XZ
        /// plane and PI/2 points along +Y. Radius 1 with both angles 0 gives (0, 0, 1).
        /// </summary>
        public static void PolarToCartesian(float horizontalAngleInRad, float verticalAngleInRad, float radius,
            out Vector3 result)
        {
            // w/o z up, z is the x component of the up vector
            result = new Vector3(
                    radius * (float)Math.Cos((double)verticalAngleInRad) * (float)Math.Sin(horizontalAngleInRad),
                        radius * (float)Math.Sin(verticalAngleInRad),
                            radius * (float)Math.Cos((double)verticalAngleInRad) * (float)Math.Cos((double)horizontalAngleInRad)
                );
        }

        /// <summary>
        /// Here edge0 and edge1 are the output values and x is the ratio in 0..1; outside that
        /// range the result clamps to an edge. x = 0.25 lands 15.625% of the way from edge0 to
        /// edge1.
        /// </summary>
        public static float SmoothStep(float edge0, float edge1, float x)
        {
            if (x < 0.0f)
                return edge0;
            else if (x > 1.0f)
                return edge1;
            return edge0 + (edge1 - edge0) * (x * x * (3.0f - 2.0f * x));
        }

        public static Vector3 Middle(Vector3 a, Vector3 b)
        {
            Vector3 distance = b - a;
            return a + distance / 2.0f;
        }

        public static float AngleBetween(Vector3 a, Vector3 b)
        {
            double aLength = a.Length() * b.Length();

            // Zero-length vectors have no defined angle, so 0 is returned.
            if (aLength == 0.0)
            {
                return 0.0f;
            }

            double cos = (Vector3.Dot(a, b)) / (aLength);
            // The result lies in 0..PI and carries no sign.
            return (float)Math.Acos(cos);
        }

        /// <summary>
        /// Calculates the angle between the given vectors en [-PI...PI].
        /// </summary>
        /// <param name="a">first vector, only x and z are used</param>
        /// <param name="b">second vector, only x and z are used</param>
        public static float Signed2DAngleBetweenXZ(Vector3 a, Vector3 b)
        {
            return MyMath.SignedAngleBetween(new Vector2(a.X, a.Z), new Vector2(b.X, b.Z));
        }

        public static float SignedAngleBetween(Vector2 a, Vector2 b)
        {
            // This is a rotated 90 degrees counterclockwise. Atan2 of its dot with b over a·b
            // yields the signed angle, positive when b lies counterclockwise of a. a = (1, 0) and
            // b = (0, 1) give PI/2.
            Vector2 perpendicular = new Vector2(-a.Y, (float)a.X);
            float angle = (float)Math.Atan2((double)(Vector2.Dot(perpendicular, b)), (float)(Vector2.Dot(a, b)));
            return angle;
        }

        /// <summary>
        /// Volume in cubic meters.
        /// </summary>
        public static double SphereVolume(double radius)
        {
            // Volume grows with the cube of the radius, so doubling the radius gives eight times
            // the volume.
            return 4.1887902047863905d * Math.Pow(radius, 3.0);
        }

        public static void GetRotationMatrix(Vector3 a, Vector3 b, out Matrix result)
        {
            Vector3 axis = Vector3.Cross(a, b);
            Matrix.RotationAxis(ref axis, AngleBetween(a, b), out result);
        }

        public static Point Add(Point a, Point b)
        {
            return (new Point(a.X + b.X, a.Y + b.Y));
        }

        public static Point Subtract(Point a, Point b)
        {
            return (new Point(a.X - b.X, a.Y - b.Y));
        }

        public static double Mean(List<double> frameTimes)
        {
            double mean = 0;
            foreach (double time in frameTimes)
            {
                double temp = time;
                mean = mean + temp;
            }
            // An empty list gives 0 / 0, which is NaN for doubles.
            return mean / frameTimes.Count;
        }

        public static double StandardDeviation(List<double> frameTimes)
        {
            double tempMean = Mean(frameTimes);
            double[] differenceToMean = new double[frameTimes.Count];
            double differenceToMeanTotal = 0;

            for (int i = 0; i < frameTimes.Count; i++)
            {
                differenceToMean[i] = (frameTimes[i] - tempMean) * (frameTimes[i] - tempMean);
                differenceToMeanTotal += differenceToMean[i];
            }
            // Sample deviation, dividing by n - 1; a single value returns 0. For {1, 3} the mean
            // is 2, the squared differences sum to 2, and the result is sqrt(2) ≈ 1.414.
            int degreesOfFreedom = frameTimes.Count - 1;

            if (degreesOfFreedom == 0)
            {
                return 0.0;
            }

            return Math.Sqrt(differenceToMeanTotal / degreesOfFreedom);
        }

        public static double Max(List<double> frameTimes)
        {
            // Starting at 0 means an empty list, or one holding only negative values, returns 0.
            double max = 0.0;
            foreach (double time in frameTimes)
            {
                double checkTime = time;
                max = Math.Max(checkTime, max);
            }
            return max;
        }

        /// <summary>
        /// assumes that given vector is normalized
        /// </summary>
        public static void GetPerpendicularVector(ref Vector3 a, out Vector3 result)
        {
            // The cross product with a permuted, negated copy of a is orthogonal to a. The result
            // is not normalized.
            var dummy = new Vector3(-a.Y, -a.Z, -a.X);
            Vector3.Cross(ref a, ref dummy, out result);
        }

        /// <summary>
        /// Clamps the float between upper and lower barriers
        /// </summary>
        public static float Clamp(float x, float lower, float upper)
        {
            if (x < lower)
                return lower;
            if (x > upper)
                return upper;
            return x;
        }

        public static float AbsClamp(float x, float absValue)
        {
            return Clamp(x, -absValue, absValue);
        }

        /// <summary>
        /// The rows hold right, up and forward, so with Direct3D row vectors local X, Y and Z map
        /// onto them. The translation row stays zero from Identity.
        /// </summary>
        internal static void Rotation(ref Vector3 right, ref Vector3 up, ref Vector3 forward, out Matrix trans)
        {
            trans = Matrix.Identity;

            trans.M11 = right.X;
            trans.M12 = right.Y;
            trans.M13 = right.Z;

            trans.M21 = up.X;
            trans.M22 = up.Y;
            trans.M23 = up.Z;

            trans.M31 = forward.X;
            trans.M32 = forward.Y;
            trans.M33 = forward.Z;
        }

        internal static void GetRotationComponent(ref Matrix trans, out Matrix rot)
        {
            rot = trans;
            // Clears the translation row and the projective column. Any scaling in the upper 3 x 3
            // is kept.
            rot.M41 = rot.M42 = rot.M43 = rot.M14 = rot.M24 = rot.M34 = 0f;
            rot.M44 = 1f;
        }

        internal static Matrix ScalingMatrix(float scaling)
        {
            return Matrix.Scaling(scaling, scaling, scaling);
        }

        public static float Average(float a, float b)
        {
            float sum = a + b;

            if (sum == 0)
            {
                return 0f;
            }

            return sum / 2f;
        }

        public static Vector3 SmoothStep(Vector3 a, Vector3 b, float ratio)
        {
            return new Vector3(SmoothStep(a.X, b.X, ratio), SmoothStep(a.Y, b.Y, ratio), SmoothStep(a.Z, b.Z, ratio));
        }

        public static void Clamp(ref float nr, float lower, float upper)
        {
            nr = Clamp(nr, lower, upper);
        }

        public static void AbsClamp(ref float nr, float abs)
        {
            nr = AbsClamp(nr, abs);
        }

        public static double Hypot(double a, double b)
        {
            return (double)Math.Sqrt(Math.Pow(a, 2) + Math.Pow(b, 2));
        }

        public static float BilinearInterpolation(float leftUpper, float rightUpper, float leftLower, float rightLower,
            float x, float y)
        {
            // x runs left to right and y bottom to top, both in 0..1. (0, 0) yields leftLower, (1,
            // 1) yields rightUpper, and (0.5, 0.5) yields the mean of all four.
            return leftLower * (1f - x) * (1f - y) +
              rightLower * x * (1f - y) +
              leftUpper * y * (1f - x) +
              rightUpper * y * x;
        }

        internal static int Round(float p)
        {
            // Math.Round rounds halves to even by default: 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round((double)p);
        }

        /// <summary>
        /// axis is picked directions, transformation only used for scaling and translations
        /// The camera object in axis alignment processes shoudn't move quasi
        /// parralel to the fixed axis, otherwise the angle can't be calculated
        /// </summary>
        public static Matrix GetAxisAlignedBillboardTransformation(Matrix Scaling,
            Vector3 fixedAxis, Vector3 position, Vector3 cameraPosition, Matrix ExtraRotation)
        {
            Vector3.TransformCoordinate(ref fixedAxis, ref ExtraRotation, out fixedAxis);

            Matrix result;
            Vector3 directionInPlane = (position - cameraPosition);
            Vector3 right = Vector3.Cross(fixedAxis, directionInPlane);
            directionInPlane = Vector3.Cross(right, fixedAxis);

            directionInPlane.Normalize();
            fixedAxis.Normalize();
            right.Normalize();

            Rotation(ref right, ref fixedAxis, ref directionInPlane, out result);
            // Scales in local space, then orients, then moves to position; with row vectors this
            // multiplication order matters.
            result = Scaling * result * Matrix.Translation(position);

            return result;
        }

        public static bool TryGetAngleBetween(Plane groundPlane, Vector3 rayDirection, out float angle)
        {
            // Normalized so that the dot product below is a cosine.
            rayDirection.Normalize();
            float distance;

            if (Ray.Intersects(new Ray(Vector3.Zero, rayDirection), groundPlane, out distance))
            {
                // The value is the cosine of the angle between the plane normal and the ray, not
                // an angle in radians. It is set only when a ray from the origin hits the plane.
                angle = Vector3.Dot(groundPlane.Normal, rayDirection);
                return true;
            }
            else
            {
                angle = 0.0f;
                return false;
            }
        }

        public static void TransformRay(ref Ray ray, ref Matrix TranslationRotationScaling, ref Matrix TranslationRotation, out Ray result)
        {
            // The position uses the matrix with scaling and the direction the one without, so the
            // direction's length is not scaled.
            Vector3.TransformCoordinate(ref ray.Position, ref TranslationRotationScaling, out result.Position);
            //do not use zero in fourth component, otherwise the translation part of the matrix is dropped!
            Vector3.TransformCoordinate(ref ray.Direction, ref TranslationRotation, out result.Direction);
        }

        /// <summary>
        /// Workaround to avoid slimdx bug with with small triangles
        /// </summary>
        /// <param name="triangle">the three corners of the triangle</param>
        /// <param name="sourcePosition">the query point</param>
        /// <param name="result">closest point on the triangle</param>
        public static void GetClosestPointOnTriangle(Vector3[] triangle, ref Vector3 sourcePosition, out Vector3 result)
        {
            Vector3 edge0 = triangle[1] - triangle[0];
            Vector3 edge1 = triangle[2] - triangle[0];
            Vector3 v0 = triangle[0] - sourcePosition;

            float a = Vector3.Dot(edge0, edge0);
            float b = Vector3.Dot(edge0, edge1);
            float c = Vector3.Dot(edge1, edge1);
            float d = Vector3.Dot(edge0, v0);
            float e = Vector3.Dot(edge1, v0);

            // s / det and t / det place the query point's projection at triangle[0] +
            // (s/det)*edge0 + (t/det)*edge1. det is the squared length of edge0 x edge1, so it is
            // zero for a degenerate triangle.
            float det = a * c - b * b;
            float s = b * e - c * d;
            float t = b * d - a * e;

            // With s + t below det and both non-negative, the projection lies inside the triangle.
            // The other branches handle the regions beyond edge1 (s < 0), beyond edge0 (t < 0), or
            // beyond the edge from triangle[1] to triangle[2].
            if (s + t < det)
            {
                if (s < 0.0f)
                {
                    if (t < 0.0f)
                    {
                        if (d < 0.0f)
                        {
                            s = MyMath.Clamp(-d / a, 0.0f, 1.0f);
                            t = 0.0f;
                        }
                        else
                        {
                            s = 0.0f;
                            t = MyMath.Clamp(-e / c, 0.0f, 1.0f);
                        }
                    }
                    else
                    {
                        s = 0.0f;
                        t = MyMath.Clamp(-e / c, 0.0f, 1.0f);
                    }
                }
                else if (t < 0.0f)
                {
                    s = MyMath.Clamp(-d / a, 0.0f, 1.0f);
                    t = 0.0f;
                }
                else
                {
                    // Inside the triangle the projection itself is the closest point, so only the
                    // division by det remains.
                    float invDet = 1.0f / det;
                    s *= invDet;
                    t *= invDet;
                }
            }
            else
            {
                if (s < 0.0f)
                {
                    float tmp0 = b + d;
                    float tmp1 = c + e;
                    if (tmp1 > tmp0)
                    {
                        // Clamps onto the edge from triangle[1] to triangle[2], with t = 1 - s.
                        // denom is that edge's squared length.
                        float numer = tmp1 - tmp0;
                        float denom = a - 2.0f * b + c;
                        s = MyMath.Clamp(numer / denom, 0.0f, 1.0f);
                        t = 1.0f - s;
                    }
                    else
                    {
                        t = MyMath.Clamp(-e / c, 0.0f, 1.0f);
                        s = 0.0f;
                    }
                }
                else if (t < 0.0f)
                {
                    if (a + d > b + e)
                    {
                        float numer = c + e - b - d;
                        float denom = a - 2.0f * b + c;
                        s = MyMath.Clamp(numer / denom, 0.0f, 1.0f);
                        t = 1.0f - s;
                    }
                    else
                    {
                        s = MyMath.Clamp(-d / a, 0.0f, 1.0f);
                        t = 0.0f;
                    }
                }
                else
                {
                    float numer = c + e - b - d;
                    float denom = a - 2.0f * b + c;
                    s = MyMath.Clamp(numer / denom, 0.0f, 1.0f);
                    t = 1.0f - s;
                }
            }

            result = triangle[0] + s * edge0 + t * edge1;
        }

        public static void GetClosestPoint(BoundingSphere modelSpaceBS, ref Matrix worldMatrix, Vector3 worldspaceQuerypoint,
            out Vector3 nearestPointWorldSpace, out bool pointIsWithinBoundingVolume)
        {
            Vector3 modelSpaceQueryPoint;

            Matrix inverted = worldMatrix;
            // Moves the query point into model space, where the sphere is defined.
            inverted.Invert();

            Vector3.TransformCoordinate(ref worldspaceQuerypoint, ref inverted, out modelSpaceQueryPoint);

            if (SlimDX.BoundingSphere.Contains(modelSpaceBS, modelSpaceQueryPoint) == ContainmentType.Contains)
            {
                // Inside the sphere the nearest point is left as zero, so callers must check the
                // flag.
                pointIsWithinBoundingVolume = true;
                nearestPointWorldSpace = Vector3.Zero;
                return;
            }

            pointIsWithinBoundingVolume = false;

            Vector3 modelSpaceDirection = modelSpaceQueryPoint - modelSpaceBS.Center;
            modelSpaceDirection.Normalize();

            // Radial projection onto the sphere in model space, mapped back by worldMatrix.
            Vector3 modelSpaceNearestPoint = modelSpaceBS.Center + modelSpaceBS.Radius * modelSpaceDirection;

            nearestPointWorldSpace = Vector3.TransformCoordinate(modelSpaceNearestPoint, worldMatrix);
        }

        public static float PiecewiseLinearInterpolation(float x, params float[] xypairs)
        {
            // xypairs holds x0, y0, x1, y1, ... with x ascending. An empty array passes this check
            // and fails the next.
            if (xypairs.Length % 2 != 0)
                throw new ArgumentException("xypairs length must be divisible by 2");

            if (xypairs.Length < 2)
                throw new ArgumentException("xypairs must have at least one pair");

            int index = -1;
            // Picks the last pair whose x lies below the query x.
            for (int i = 0; i < xypairs.Length; i += 2)
            {
                var xbound = xypairs[i];
                if (x > xbound)
                {
                    index = i;
                }
            }

            int index2;
            // An x at or below the first bound uses the first pair twice, so Lerp returns its y.
            // Beyond the last bound, the last y is returned. With pairs (0,0), (1,10), (2,30), x =
            // 1.5 yields 20.
            if (index == -1)
            {
                index = index2 = 0;
            }
            else if (index + 2 < xypairs.Length)
            {
                index2 = index + 2;
            }
            else
            {
                index2 = index;
            }

            return Lerp(xypairs[index], xypairs[index + 1],
                    xypairs[index2], xypairs[index2 + 1],
                     x);
        }
    }
}
