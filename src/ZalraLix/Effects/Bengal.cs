using System;
using System.Xml.Serialization;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// A Bengal fire: a coloured flame on the ground that burns Duration seconds and lights its
    /// surroundings, optionally throwing sparks.
    /// </summary>
    [Serializable]
    [Ld("Bengal fire")]
    public class Bengal : RootEffectNode
    {
        private float duration;
        private BurnColor color;
        private float intensity;
        private bool sparks;

        public Bengal()
        {
            duration = 30f;
            color = new BurnColor(BurnColor.ColorEnum.Red);
            intensity = 50f;
            UIText = L.Loc("Bengal fire");
        }

        /// <summary>
        /// Burning time in seconds.
        /// </summary>
        public float Duration
        {
            get { return duration; }
            // Negative durations are clamped to zero.
            set { duration = Math.Max(0, value); OnChanged(); }
        }

        public BurnColor Color
        {
            get { return color; }
            set { color = value; OnChanged(); }
        }

        /// <summary>
        /// Strength of the flame, 0 to 100.
        /// </summary>
        public float Intensity
        {
            get { return intensity; }
            // The value is clamped to 0..100, so 150 becomes 100 and -5 becomes 0.
            set { intensity = Math.Max(0, Math.Min(100, value)); OnChanged(); }
        }

        /// <summary>
        /// Whether the flame throws sparks.
        /// </summary>
        public bool Sparks
        {
            get { return sparks; }
            set { sparks = value; OnChanged(); }
        }

        #region The names the Bengal editor binds to
        /// <summary>
        /// These aliases go through the main properties, so clamping and OnChanged still apply.
        /// XmlIgnore keeps each value from being written twice when serialised.
        /// </summary>
        [XmlIgnore]
        public BurnColor BengalPropertyBag
        {
            get { return Color; }
            set { Color = value; }
        }

        [XmlIgnore]
        public float ChantCount
        {
            get { return Intensity; }
            set { Intensity = value; }
        }

        [XmlIgnore]
        public bool StarMatches
        {
            get { return Sparks; }
            set { Sparks = value; }
        }

        [XmlIgnore]
        public float Timescale
        {
            get { return Duration; }
            set { Duration = value; }
        }
        #endregion

        public override bool AcceptsChild(Type childType)
        {
            // A Bengal fire takes no child effects.
            return false;
        }

        internal override float GetDuration()
        {
            // The reported duration always covers the whole burn, even when the base reports less.
            return Math.Max(duration, base.GetDuration());
        }

        internal override float GetTotalLifetime()
        {
            return Math.Max(duration, base.GetTotalLifetime());
        }

        protected override void GetTags(TagCollection list)
        {
            // The colour tag goes in ahead of the base tags.
            list.Add("Color", color.ToString());
            base.GetTags(list);
        }
    }
}
