using System;
using System.Collections.Generic;
using SlimDX;
using System.Drawing;

namespace SlimEngine
{
    public static class MyRandom
    {
        private static Random Random = new Random();

        /// <summary>
        /// 4096 is 0x1000, so masking a position with 0x0FFF wraps it to 0..4095.
        /// </summary>
        private const int cacheSize = 4096;
        private const int additionalRoom = 3;

        private static int doubleCachePos = 0;
        private static double[] doubleCache = new double[cacheSize + additionalRoom];

        private static float[] gaussianFloatCache = new float[cacheSize + additionalRoom];
        private static int pos_gaussianFloatCache = 0;

        private static int[] intCache = new int[cacheSize + additionalRoom];
        private static int pos_intCache = 0;

        private static float[] radianCache = new float[cacheSize + additionalRoom];
        private static int pos_radianCache = 0;

        public static void Init(int seed)
        {
            Random = new Random(seed);
            RebuildCache();
        }

        public static void Init()
        {
            RebuildCache();
        }

        public static void RebuildCache()
        {
            // Uniform doubles and ints must be filled first. The second loop draws from
            // doubleCache through NextDouble, so swapping the loops would build radians and
            // Gaussians from stale or zero values.
            for (int i = 0; i < (cacheSize + additionalRoom); ++i)
            {
                doubleCache[i] = Random.NextDouble();
                intCache[i] = Random.Next();
            }

            for (int i = 0; i < (cacheSize + additionalRoom); ++i)
            {
                radianCache[i] = CreateRadian();
                gaussianFloatCache[i] = CreateGaussianFloat();
            }

            // Positions are reset after filling, including doubleCachePos, which the second loop
            // advanced. Init with a seed therefore gives the same sequence each time.
            pos_gaussianFloatCache = 0;
            pos_intCache = 0;
            pos_radianCache = 0;
            doubleCachePos = 0;
        }

        /// <summary>
        /// Direct cache access (without calculation)
        /// </summary>
        private static double NextDouble()
        {
            // Increments before reading, so the first value served is at index 1; index 0 is read
            // only after wrapping.
            doubleCachePos++;
            doubleCachePos &= 0x0FFF;
            return doubleCache[doubleCachePos];
        }

        /// <summary>
        /// Note: Call once uses two cached random doubles
        /// </summary>
        public static float CreateGaussianFloat()
        {
            float u1 = (float)NextDouble(); //uniform(0,1) random doubles
            float u2 = (float)NextDouble();
            // Box-Muller transform: two uniform values give one value from the standard normal
            // distribution.
            return (float)(Math.Sqrt(-2.0 * Math.Log(u1)) *
                         Math.Cos(2.0 * Math.PI * u2)); //random normal(0,1)
        }

        /// <summary>
        /// A radian value between 0 and 2 Pi.
        /// </summary>
        public static float CreateRadian()
        {
            return GetFloat(0, MyMath.PI * 2f);
        }

        /// <summary>
        /// A radian value between 0 and 2 Pi. Uses cache.
        /// </summary>
        public static float GetRadian()
        {
            pos_radianCache++;
            pos_radianCache &= 0x0FFF;
            return radianCache[pos_radianCache];
        }

        /// <summary>
        /// Returns a double between minValue and maxValue.
        /// </summary>
        public static double GetDouble(double minValue, double maxValue)
        {
            // The result lies in minValue..maxValue, excluding maxValue, since the cached doubles
            // are below 1.
            return NextDouble() * (maxValue - minValue) + minValue;
        }

        /// <summary>
        /// returns an integer smaller or equal to max, and larger or equals to min
        /// </summary>
        public static int GetInt(int min, int max)
        {
            pos_intCache++;
            pos_intCache &= 0x0FFF;
            // Random.Next is non-negative, so the modulo gives 0..max - min; GetInt(2, 5) yields 2
            // to 5. If max - min + 1 is zero, the modulo throws DivideByZeroException.
            return intCache[pos_intCache] % (max - min + 1) + min;
        }

        /// <summary>
        /// Returns a pseudorandom, uniformly distributed boolean value. Simple.
        /// </summary>
        public static bool GetBool()
        {
            // True for 1001..2000, which is 1000 of the 2001 possible values.
            return GetInt(0, 2000) > 1000;
        }

        /// <summary>
        /// min
        /// is
        /// less
        /// than
        /// or
        /// equals
        /// to result
        /// and
        /// result is
        /// less
        /// than
        /// max
        /// </summary>
        public static float GetFloat(double min, double max)
        {
            return GetFloat((float)min, (float)max);
        }

        /// <summary>
        /// min
        /// is
        /// less
        /// than
        /// or
        /// equals
        /// to result
        /// and
        /// result is
        /// less
        /// than
        /// max
        /// </summary>
        public static float GetFloat(float minValue, float maxValue)
        {
            //assert minvalue < maxvalue
            return (float)(NextDouble()) * (maxValue - minValue) + minValue;
        }

        /// <summary>
        /// Returns a normally distributed (Gaussian) float. Enter your mean and sigma, the function returns
        /// a value between -1 and 1 if mean is 0.5 and sigma is 0.2. Other values are not yet optimized.
        /// You can pass negative values for the mean and check. It is optimized if mean and sigma are the
        /// same as above.
        /// </summary>
        /// <param name="mean">likelyhood</param>
        /// <param name="sigma">spread</param>
        /// <returns>devation value relative to mean</returns>
        public static float GetGaussianFloat(float mean, float sigma)
        {
            return GetGaussianFloat() * sigma + mean;
        }

        public static float GetGaussianFloat()
        {
            pos_gaussianFloatCache++;
            pos_gaussianFloatCache &= 0x0FFF;
            return gaussianFloatCache[pos_gaussianFloatCache];
        }

        public static void GetGaussianVector3WithinRadius(float radiusMean, float radiusSigma, float MaxVerticalAngle, out Vector3 result)
        {
            // There is no PI/2 offset here, so the vertical angle is measured from the XZ plane. A
            // Gaussian radius can come out negative, which mirrors the point through the origin.
            MyMath.PolarToCartesian(GetRadian(),
                                    GetFloat(-MaxVerticalAngle, MaxVerticalAngle),
                                    GetGaussianFloat(radiusMean, radiusSigma),
                                    out result);
        }

        public static void GetVector3OnRadius(float radius, float maxVerticalAngle, out Vector3 result)
        {
            // Adding PI/2 makes vertical angle 0 point along +Y, so the points fill a cone of
            // half-angle maxVerticalAngle around +Y.
            MyMath.PolarToCartesian(GetRadian(),
                                    GetFloat(-maxVerticalAngle, maxVerticalAngle) + MyMath.PI / 2f, radius,
                                    out result);
        }

        public static void GetVector3OnRadius(float radius, float minVerticalAngle, float maxVerticalAngle, out Vector3 result)
        {
            // For ordinary radii, radius + float.Epsilon rounds back to radius, so every point
            // lies at that distance.
            GetVector3WithinRadius(radius, radius + float.Epsilon, minVerticalAngle, maxVerticalAngle, out result);
        }

        public static void GetVector3WithinRadius(float min, float max, float MaxVerticalAngle, out Vector3 result)
        {
            MyMath.PolarToCartesian(GetRadian(),
                                    GetFloat(-MaxVerticalAngle, MaxVerticalAngle) + MyMath.PI / 2f,
                                    GetFloat(min, max),
                                    out result);
        }

        /// <summary>
        /// Takes pi/2 rad as 0 vertical angle.
        /// </summary>
        public static void GetVector3WithinRadius(float min, float max, float minVerticalAngle, float maxVerticalAngle, out Vector3 result)
        {
            MyMath.PolarToCartesian(GetRadian(),
                                    GetFloat(minVerticalAngle, maxVerticalAngle) + MyMath.PI / 2f,
                                    GetFloat(min, max),
                                    out result);
        }

        public static PolarCoordinates GetPolarCoordinates(float minRadius, float maxRadius, float maxVerticalAngle)
        {
            return new PolarCoordinates(
                    MyRandom.GetRadian(),
                    MyRandom.GetFloat(0.0f, maxVerticalAngle),
                    MyRandom.GetFloat(minRadius, maxRadius));
        }

        public static void GetVector3WithinRadius(float min, float max, out Vector3 result)
        {
            MyMath.PolarToCartesian(GetRadian(),
                                    GetRadian(),
                                    GetFloat(min, max),
                                    out result);
        }

        public static Vector3 GetVector3(float xRange, float yRange, float zRange)
        {
            return new Vector3(GetFloat(-xRange * 0.5f, xRange * 0.5f),
                    GetFloat(-yRange * 0.5f, yRange * 0.5f),
                        GetFloat(-zRange * 0.5f, zRange * 0.5f));
        }

        public static Vector3 GetVector3OnLine(Vector3 pointA, Vector3 pointB)
        {
            Vector3 diff = pointB - pointA;
            float randomT = MyRandom.GetFloat(0, 1.0f);
            return pointA + diff * randomT;
        }

        /// <summary>
        /// an unpredictable integer between 0 and max
        /// </summary>
        public static int GetIntWithoutCache(int max)
        {
            // A new time-seeded Random bypasses both the cache and the Init seed. The result is
            // 0..max - 1, excluding max, unlike GetInt(max).
            return (new Random()).Next(max);
        }

        /// <summary>
        /// an integer smaller than or equal to max and larger than or equals to zero
        /// </summary>
        public static int GetInt(int max)
        {
            return GetInt(0, max);
        }

        /// <summary>
        /// asserts !list.empty()
        /// </summary>
        /// <summary>
        /// return an element from the passed list that was chosen randomly
        /// </summary>
        public static T GetElement<T>(IList<T> list)
        {
            if (list.Count == 0)
                throw new ArgumentException("MyRandom.GetElement: Pass a list with >0 items.");
            // GetInt includes max, so Count - 1 keeps the index within the list.
            return list[GetInt(0, list.Count - 1)];
        }

        /// <summary>
        /// returns true / yea if you have one chance of "probability_against + 1" of success
        /// </summary>
        /// <param name="probability_against">higher than or equal to zero</param>
        public static bool GetBool(int probability_against)
        {
            // True only for the top value, one of probability_against + 2 outcomes: 0 gives a 1 in
            // 2 chance and 3 gives 1 in 5.
            return GetInt(0, probability_against + 1) == probability_against + 1;
        }

        public static Color GetColor()
        {
            // Each channel is 0..254, and this overload of FromArgb sets alpha to 255.
            return Color.FromArgb(GetInt(254), GetInt(254), GetInt(254));
        }

        public static Vector3 GetVector3WithinBox(BoundingBox boundingBox)
        {
            return new Vector3(GetFloat(boundingBox.Minimum.X, boundingBox.Maximum.X),
                GetFloat(boundingBox.Minimum.Y, boundingBox.Maximum.Y),
                 GetFloat(boundingBox.Minimum.Z, boundingBox.Maximum.Z));
        }

        public static float GetGaussianFloatClamped(float mean, float sigma, float lower, float upper)
        {
            float z = 0.0f;
            // Draws up to four times and returns the first value strictly inside lower..upper;
            // otherwise the last draw is clamped.
            for (int i = 0; i < 4; ++i)
            {
                z = GetGaussianFloat(mean, sigma);
                if (z > lower && z < upper)
                    return z;
            }
            if (z < lower) return lower;
            if (z > upper) return upper;
            return z;
        }
    }
}
