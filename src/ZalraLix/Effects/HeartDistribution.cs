/*
 * Sets particle velocities so that a burst traces a heart. Velocities are made in pairs mirrored
 * left and right, an odd leftover particle copies the first one, and the base StarDistribution
 * processing then runs on the whole array.
 */
using System;
using SlimDX;
using System.Xml.Serialization;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// Describes a distribution in the shape of a Heart
    /// </summary>
    [Ld("Heart")]
    public class HeartDistribution : StarDistribution
    {
        #region Ctor
        public HeartDistribution()
        {
        }
        #endregion

        #region Functions
        public override void Process(ref ParticleVertex[] particles, float explosionEnergy)
        {
            for (int i = 0; i < particles.Length - 1; i += 2)
            {
                float angle = SlimEngine.MyRandom.GetFloat(0, 60); // 0-60 Degrees
                float angle_radians = (float)(Math.PI * angle / 180);

                // Lobe profile over the angle: 0° gives 12, 20° peaks at 16, and 60° falls to 0,
                // forming the rounded top and the point.
                float length = 0.01f * (-angle * angle + (float)40 * angle + (float)1200);

                float x_direction = length * (float)Math.Sin(angle_radians);
                float y_direction = length * (float)Math.Cos(angle_radians);


                float energy = explosionEnergy * Speed * 0.2f;

                // Subtracted before scaling, so the downward shift grows with energy as well.
                y_direction -= 7; // Global angle

                x_direction *= energy * 0.7f;
                y_direction *= energy;

                float z_direction = SlimEngine.MyRandom.GetGaussianFloat(0, 0.7f);

                particles[i].Velocity = new Vector3(x_direction, y_direction, z_direction);
                // The pair shares Y and Z and mirrors X, keeping both halves symmetric.
                particles[i + 1].Velocity = new Vector3(-x_direction, y_direction, z_direction);
            }

            if (particles.Length % 2 == 1)
                particles[particles.Length - 1].Velocity = particles[0].Velocity;


            base.Process(ref particles, explosionEnergy);
        }

        public override string ToString()
        {
            return (L.Loc("Heart"));
        }

        #endregion
    }
}
