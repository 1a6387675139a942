// Stand-in for AForge.NET's PerlinNoise (AForge.Math, not served): the constructor and Function2D
// that SlimEngine's Heightmap.CreateRandomPerlin calls. It computes for real a sum of smoothed value
// noise over the octaves: each octave doubles the frequency and multiplies the amplitude by the
// persistence. The same arguments always give the same values.
using System;

namespace AForge.Math
{
    public class PerlinNoise
    {
        private readonly int octaves;
        private readonly double persistence;
        private readonly double frequency;
        private readonly double amplitude;

        public PerlinNoise(int octaves, double persistence, double frequency, double amplitude)
        {
            this.octaves = octaves;
            this.persistence = persistence;
            this.frequency = frequency;
            this.amplitude = amplitude;
        }

        /// <summary>
        /// Noise at (x, y): octave i samples the lattice at frequency * 2^i, weighted by
        /// amplitude * persistence^i. One octave with amplitude 1 stays within [-1, 1].
        /// </summary>
        public double Function2D(double x, double y)
        {
            double octaveFrequency = frequency;
            double octaveAmplitude = amplitude;
            double sum = 0;
            for (int i = 0; i < octaves; i++)
            {
                sum += SmoothedNoise(x * octaveFrequency, y * octaveFrequency) * octaveAmplitude;
                octaveFrequency *= 2;
                octaveAmplitude *= persistence;
            }
            return sum;
        }

        /// <summary>
        /// A pseudo-random value in [-1, 1] for each integer lattice point.
        /// </summary>
        private static double Noise(int x, int y)
        {
            unchecked
            {
                int n = x + y * 57;
                n = (n << 13) ^ n;
                return 1.0 - ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0;
            }
        }

        /// <summary>
        /// Blends the four lattice values around (x, y) with cosine weights, so the surface is
        /// continuous between lattice points.
        /// </summary>
        private static double SmoothedNoise(double x, double y)
        {
            double xFloor = System.Math.Floor(x);
            double yFloor = System.Math.Floor(y);
            int xInt = (int)xFloor;
            int yInt = (int)yFloor;
            double xFrac = x - xFloor;
            double yFrac = y - yFloor;

            double lower = CosineInterpolate(Noise(xInt, yInt), Noise(xInt + 1, yInt), xFrac);
            double upper = CosineInterpolate(Noise(xInt, yInt + 1), Noise(xInt + 1, yInt + 1), xFrac);
            return CosineInterpolate(lower, upper, yFrac);
        }

        private static double CosineInterpolate(double a, double b, double t)
        {
            double f = (1 - System.Math.Cos(t * System.Math.PI)) * 0.5;
            return a * (1 - f) + b * f;
        }
    }
}
