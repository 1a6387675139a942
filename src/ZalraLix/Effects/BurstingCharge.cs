using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SlimDX;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// The charge that bursts a shell: after Delay seconds from the start of its parent it
    /// explodes and throws the stars, subshells ... below it out with its Energy (their speed scale,
    /// in m/s).
    /// </summary>
    [Serializable]
    [Ld("Bursting charge")]
    public class BurstingCharge : BaseEffectNode
    {
        /// <summary>
        /// Fall-back for the flight time of the particles of a charge without any, in seconds.
        /// </summary>
        private const float DefaultParticleLifetime = 2f;

        private float delay;
        private float energy;
        private BurnColor color;
        private bool changeColor;
        private ExplosionEnum sound;
        private bool testSound;

        public BurstingCharge()
        {
            delay = 3f;
            energy = 24f;
            color = new BurnColor(BurnColor.ColorEnum.Spark);
            sound = ExplosionEnum.Burst_Charge;
            testSound = true;
            UpdateUIText();
        }

        /// <summary>
        /// Seconds from the start of the parent to the explosion.
        /// </summary>
        public float Delay
        {
            get { return delay; }
            set { delay = Math.Max(0, value); UpdateUIText(); OnChanged(); }
        }

        /// <summary>
        /// Speed scale the explosion gives the particles below it, in m/s.
        /// </summary>
        public float Energy
        {
            get { return energy; }
            set { energy = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// Colour of the flash of the explosion, used when ChangeColor is set.
        /// </summary>
        public BurnColor Color
        {
            get { return color; }
            set { color = value; OnChanged(); }
        }

        /// <summary>
        /// Whether the flash takes Color instead of the default flash colour.
        /// </summary>
        public bool ChangeColor
        {
            get { return changeColor; }
            set { changeColor = value; OnChanged(); }
        }

        /// <summary>
        /// The sound of the explosion.
        /// </summary>
        public ExplosionEnum Sound
        {
            get { return sound; }
            set { sound = value; OnChanged(); }
        }

        /// <summary>
        /// Whether the explosion is heard at all.
        /// </summary>
        public bool TestSound
        {
            get { return testSound; }
            set { testSound = value; OnChanged(); }
        }

        /// <summary>
        /// The diameter the burst reaches: the particles fly out with Energy for about three
        /// quarters of their longest lifetime, in both directions.
        /// </summary>
        [XmlIgnore]
        public float AverageDiameter
        {
            get
            {
                float lifetime = GetMaxLifetime();
                if (lifetime <= 0)
                    lifetime = DefaultParticleLifetime;
                return 2 * energy * lifetime * 0.75f;
            }
        }

        /// <summary>
        /// How long the particles of the given nodes fly when thrown with the given speed: their
        /// longest lifetime, or for nodes without particles the time a particle thrown upwards with
        /// that speed rises (speed/g).
        /// </summary>
        internal static float GetParticleFlightTime(IEnumerable<BaseEffectNode> children, float speed)
        {
            float lifetime = 0;
            foreach (BaseEffectNode child in children)
                lifetime = Math.Max(lifetime, child.GetMaxLifetime());
            if (lifetime > 0)
                return lifetime;
            return Math.Max(0, speed) / 9.81f;
        }

        public override bool AcceptsChild(Type childType)
        {
            return typeof(Stars).IsAssignableFrom(childType)
                || typeof(WhistleTourbillonEtc).IsAssignableFrom(childType)
                || childType == typeof(SubShells)
                || childType == typeof(Crackling);
        }

        /// <summary>
        /// A new charge on a lifted shell bursts at the top of the flight and throws stars.
        /// </summary>
        public override void InitNew(MyTreeNode<BaseEffectNode>.TraversalStack s)
        {
            var shell = s.Count > 0 ? s.Peek() as Shell : null;
            if (shell != null && shell.HasLiftCharge)
            {
                float apexTime;
                shell.PredictMaximumHeight(out apexTime);
                Delay = apexTime;
            }
            if (Children.Count == 0)
                AddChild(new Stars());
            base.InitNew(s);
        }

        protected override void UpdateUIText()
        {
            UIText = L.Loc("Bursting charge") + " (" + delay.ToString("0.00") + "s)";
        }

        internal override float GetDuration()
        {
            return delay + base.GetDuration();
        }

        internal override float GetTotalLifetime()
        {
            return delay + base.GetTotalLifetime();
        }

        /// <summary>
        /// The explosion, then the events below it, shifted by the delay.
        /// </summary>
        internal override IList<CueEvent> GetCueEvents()
        {
            var events = new List<CueEvent>();
            events.Add(new CueEvent(delay, CueEvent.EventTypeEnum.Explosion));
            foreach (CueEvent e in base.GetCueEvents())
                events.Add(new CueEvent(e.StartTime + delay, e.Type));
            return events;
        }

        /// <summary>
        /// Shows the size of the burst at the height where it explodes.
        /// </summary>
        internal override void ApplyToSequencedChildren(FireworkLabel label)
        {
            var shell = Parent as Shell;
            float height = shell != null ? shell.PredictHeightAt(delay) : 0;
            label.DrawOffsetLabel(new Vector3(0, height, 0), AverageDiameter);
            base.ApplyToSequencedChildren(label);
        }
    }
}
