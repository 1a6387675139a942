/*
 * Abstract base for a particle effect node with an optional whistle sound, holding tuning values
 * for sparks, driver lifetime, rotation and nozzles. The public float and int fields carry
 * XmlIgnore, so XmlSerializer skips them, while Count and Distribution stay serializable. The
 * constructor fixes the sound flag and installs a spherical distribution with speed 1, sigma 0.17
 * and 70 stars.
 */
using System;
using SlimEngine;
using System.Xml.Serialization;

namespace ZalraLix.Effects
{
    abstract public class WhistleTourbillonEtc : BaseEffectNode, INodeWithParticles
    {
        int count;
        StarDistribution distribution;
        [XmlIgnore]
        public float Brightness = 0.2f;
        [XmlIgnore]
        public float AverageSize = 2.4f;
        [XmlIgnore]
        public float SizeSigma = 0.4f;
        [XmlIgnore]
        public float Mass = 0.27f;
        [XmlIgnore]
        public float SparkLifetime = 0.34f;
        [XmlIgnore]
        public float DriverLifetime = 3f;
        [XmlIgnore]
        public float Density = 99f;
        [XmlIgnore]
        public float RotSpeed = 28f;
        [XmlIgnore]
        public float RadiusFactor = 1f;
        [XmlIgnore]
        public int NrNozzles = 1;
        [XmlIgnore]
        public float RandomVelocity = 1.26f;
        bool whistleSound;

        protected WhistleTourbillonEtc(bool sound)
        {
            // The sound flag is set only here, because WhistleSound has no public setter.
            this.SetWhistleSound(sound);
            SphericalDistribution sd = new SphericalDistribution();
            sd.Speed = 1;
            sd.Sigma = 0.17f;
            Distribution = sd;
            Count = 70;
        }

        public int Count
        {
            get { return count; }
            set
            {
                count = value;
            }
        }



        public StarDistribution Distribution
        {
            get { return distribution; }
            set { distribution = value; }
        }

        [XmlIgnore]
        public bool WhistleSound
        {
            get { return whistleSound; }
        }
        private void SetWhistleSound(bool value)
        {
            whistleSound = value;
        }


        public override bool AcceptsChild(Type childType)
        {
            // No child node type is accepted, so this effect is always a leaf.
            return false;
        }

        internal override float GetTotalLifetime()
        {
            // With defaults this is 3 + 0.34 + 0.3 = 3.64, plus whatever the base node reports.
            return DriverLifetime + SparkLifetime + 0.3f + base.GetTotalLifetime();
        }


        public float GetBrightestTime()
        {
            // Peak brightness falls at 20% of the driver lifetime, which is 0.6 with the default
            // of 3.
            return DriverLifetime * 0.2f;
        }
    }
}
