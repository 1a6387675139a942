using System;
using System.Xml.Serialization;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// The stars a burst throws: Count burning pellets whose directions come from Distribution.
    /// Each star lights up about Birthtime seconds after the burst and burns between
    /// MinimumLifetime and MaximumLifetime seconds, optionally changing from Color to Color2 or
    /// strobing.
    /// </summary>
    [Serializable]
    [Ld("Stars")]
    public class Stars : BaseEffectNode, INodeWithParticles
    {
        /// <summary>
        /// How the stars are drawn: as solid stars or as glittering sparks.
        /// </summary>
        public enum TypeEnum
        {
            [Ld("Stars")]
            Normal = 0,
            [Ld("Sparks")]
            Sparks = 1,
        }

        private int count;
        private StarDistribution distribution;
        private BurnColor color;
        private BurnColor color2;
        private bool colorChanging;
        private TypeEnum type;
        private float mass;
        private float brightness;
        private float minimumSize;
        private float maximumSize;
        private float minimumLifetime;
        private float maximumLifetime;
        private float birthtime;
        private float birthtimeSigma;
        private bool strobe;
        private bool strobeSynchronous;
        private float strobeFreqMean;
        private float strobeFreqSigma;
        private bool showDistributionControls;
        private bool showCountControls;

        public Stars()
        {
            count = 80;
            var sphere = new SphericalDistribution();
            sphere.Speed = 1;
            sphere.Sigma = 0.1f;
            distribution = sphere;
            color = new BurnColor(BurnColor.ColorEnum.Red);
            color2 = new BurnColor(BurnColor.ColorEnum.Gold);
            type = TypeEnum.Normal;
            mass = 0.3f;
            brightness = 0.2f;
            minimumSize = 2.5f;
            maximumSize = 3.5f;
            minimumLifetime = 1.8f;
            maximumLifetime = 2.4f;
            strobeFreqMean = 8f;
            strobeFreqSigma = 1f;
            showDistributionControls = true;
            showCountControls = true;
            UpdateUIText();
        }

        public int Count
        {
            get { return count; }
            set { count = Math.Max(0, value); OnChanged(); }
        }

        public StarDistribution Distribution
        {
            get { return distribution; }
            set { distribution = value; OnChanged(); }
        }

        public BurnColor Color
        {
            get { return color; }
            set { color = value; UpdateUIText(); OnChanged(); }
        }

        /// <summary>
        /// The colour the stars change to when ColorChanging is set.
        /// </summary>
        public BurnColor Color2
        {
            get { return color2; }
            set { color2 = value; OnChanged(); }
        }

        public bool ColorChanging
        {
            get { return colorChanging; }
            set { colorChanging = value; OnChanged(); }
        }

        public TypeEnum Type
        {
            get { return type; }
            set { type = value; OnChanged(); }
        }

        [XmlIgnore]
        public ParticleTypeEnum RenderType
        {
            get { return (ParticleTypeEnum)type; }
        }

        /// <summary>
        /// Mass of a star as the particle shader takes it: heavier stars are slowed less by the
        /// air and fall more.
        /// </summary>
        public float Mass
        {
            get { return mass; }
            set { mass = Math.Max(0, value); OnChanged(); }
        }

        public float Brightness
        {
            get { return brightness; }
            set { brightness = Math.Max(0, value); OnChanged(); }
        }

        public float MinimumSize
        {
            get { return minimumSize; }
            set { minimumSize = Math.Max(0, value); OnChanged(); }
        }

        public float MaximumSize
        {
            get { return maximumSize; }
            set { maximumSize = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// Shortest burning time of a star, in seconds.
        /// </summary>
        public float MinimumLifetime
        {
            get { return minimumLifetime; }
            set { minimumLifetime = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// Longest burning time of a star, in seconds.
        /// </summary>
        public float MaximumLifetime
        {
            get { return maximumLifetime; }
            set { maximumLifetime = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// Mean time from the burst until a star lights up, in seconds.
        /// </summary>
        public float Birthtime
        {
            get { return birthtime; }
            set { birthtime = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// Spread (standard deviation) of Birthtime, in seconds.
        /// </summary>
        public float BirthtimeSigma
        {
            get { return birthtimeSigma; }
            set { birthtimeSigma = Math.Max(0, value); OnChanged(); }
        }

        public bool Strobe
        {
            get { return strobe; }
            set { strobe = value; OnChanged(); }
        }

        /// <summary>
        /// Whether all stars blink in phase, with the mean frequency.
        /// </summary>
        public bool StrobeSynchronous
        {
            get { return strobeSynchronous; }
            set { strobeSynchronous = value; OnChanged(); }
        }

        /// <summary>
        /// Mean blink frequency of strobing stars, in Hz.
        /// </summary>
        public float StrobeFreqMean
        {
            get { return strobeFreqMean; }
            set { strobeFreqMean = Math.Max(0, value); OnChanged(); }
        }

        public float StrobeFreqSigma
        {
            get { return strobeFreqSigma; }
            set { strobeFreqSigma = Math.Max(0, value); OnChanged(); }
        }

        [XmlIgnore]
        public bool IsInvisible
        {
            get { return color.IsInvisible; }
        }

        /// <summary>
        /// Whether the star editor offers the distribution; subclasses with a fixed one hide it.
        /// </summary>
        [XmlIgnore]
        public bool ShowDistributionControls
        {
            get { return showDistributionControls; }
            set { showDistributionControls = value; }
        }

        /// <summary>
        /// Whether the star editor offers the count.
        /// </summary>
        [XmlIgnore]
        public bool ShowCountControls
        {
            get { return showCountControls; }
            set { showCountControls = value; }
        }

        #region The names the star editor binds to
        [XmlIgnore]
        public int Counts
        {
            get { return Count; }
            set { Count = value; }
        }

        [XmlIgnore]
        public float Temperature
        {
            get { return MinimumLifetime; }
            set { MinimumLifetime = value; }
        }

        [XmlIgnore]
        public float StarMultiplicity
        {
            get { return MaximumLifetime; }
            set { MaximumLifetime = value; }
        }

        [XmlIgnore]
        public float VariableSpectrum
        {
            get { return Birthtime; }
            set { Birthtime = value; }
        }

        [XmlIgnore]
        public float OffsetSpectrum
        {
            get { return BirthtimeSigma; }
            set { BirthtimeSigma = value; }
        }

        [XmlIgnore]
        public bool TurnTrail
        {
            get { return Strobe; }
            set { Strobe = value; }
        }

        [XmlIgnore]
        public float amountTurnTrail
        {
            get { return StrobeFreqMean; }
            set { StrobeFreqMean = value; }
        }

        [XmlIgnore]
        public bool Trail
        {
            get { return ColorChanging; }
            set { ColorChanging = value; }
        }

        [XmlIgnore]
        public BurnColor topTrailColor
        {
            get { return Color2; }
            set { Color2 = value; }
        }

        [XmlIgnore]
        public BurnColor StarColor
        {
            get { return Color; }
            set { Color = value; }
        }
        #endregion

        /// <summary>
        /// The stars are brightest when (nearly) all have lit: the mean birth time plus a fifth of
        /// the shortest burning time.
        /// </summary>
        public float GetBrightestTime()
        {
            return birthtime + 0.2f * minimumLifetime;
        }

        /// <summary>
        /// The last star goes out after a late birth (two sigmas) and the longest burning time.
        /// </summary>
        internal override float GetMaxLifetime()
        {
            return Math.Max(birthtime + 2 * birthtimeSigma + maximumLifetime, base.GetMaxLifetime());
        }

        internal override float GetDuration()
        {
            return Math.Max(birthtime + 2 * birthtimeSigma + maximumLifetime, base.GetDuration());
        }

        internal override float GetTotalLifetime()
        {
            return Math.Max(birthtime + 2 * birthtimeSigma + maximumLifetime, base.GetTotalLifetime());
        }

        public override bool AcceptsChild(Type childType)
        {
            return childType == typeof(StarTails);
        }

        protected override void UpdateUIText()
        {
            UIText = L.Loc("Stars") + " (" + color.ToString() + ")";
        }

        protected override void GetTags(TagCollection list)
        {
            list.Add("Color", color.ToString());
            if (colorChanging)
                list.Add("Color", color2.ToString());
            base.GetTags(list);
        }
    }

    /// <summary>
    /// Tails that each star draws behind it.
    /// </summary>
    [Serializable]
    [Ld("Star tails")]
    public class StarTails : Tail
    {
        public StarTails()
        {
            UIText = L.Loc("Star tails");
        }
    }
}
