using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SlimDX;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// An aerial shell: the lifting charge throws it out of its mortar, it flies with gravity and
    /// air drag, and its bursting charges explode after their delays. A shell without lifting
    /// charge starts with StartVelocity instead (a subshell thrown by a burst) or stays where it is.
    /// Diameter is in decimetres (1 = 100 mm), LiftingCharge in grams of black powder, masses in kg.
    /// </summary>
    [Serializable]
    [Ld("Shell")]
    public class Shell : RootEffectNode, Mortar2
    {
        /// <summary>
        /// Energy that one gram of lifting charge gives the shell in the mortar, in joules.
        /// </summary>
        private const float EnergyPerGramOfLift = 80f;

        /// <summary>
        /// Density of a shell (paper, stars and powder), in kg/m³.
        /// </summary>
        private const float ShellDensity = 1050f;

        /// <summary>
        /// The standard lifting charge weighs this part of the shell.
        /// </summary>
        private const float StandardLiftRatio = 0.1f;

        /// <summary>
        /// How the shell is drawn while it flies.
        /// </summary>
        public enum AppearanceEnum
        {
            Shell = 0,
            SubShell = 1,
        }

        private float diameter;
        private float liftingCharge;
        private float chargeDuration;
        private Vector3 startVelocity;
        private AppearanceEnum appearance;
        private SizeSelectionEnum sizeSelection;
        private ShellSizeOverride size;

        public Shell()
        {
            UIText = L.Loc("Shell");
            appearance = AppearanceEnum.Shell;
            sizeSelection = SizeSelectionEnum.Simple;
            size = new ShellSizeOverride(ShellSizeOverride.DiameterEnum.Hülse100);
            chargeDuration = 0.01f;
            size.Apply(this);
        }

        public AppearanceEnum Appearance
        {
            get { return appearance; }
            set { appearance = value; }
        }

        /// <summary>
        /// Whether the size comes from a calibre (Simple) or from Diameter and LiftingCharge as set
        /// (Advanced).
        /// </summary>
        public SizeSelectionEnum SizeSelection
        {
            get { return sizeSelection; }
            set { sizeSelection = value; }
        }

        /// <summary>
        /// The calibre of the simple size selection. Setting it sizes the shell at once.
        /// </summary>
        public ShellSizeOverride Value
        {
            get { return size; }
            set
            {
                size = value;
                if (size != null && sizeSelection == SizeSelectionEnum.Simple)
                    size.Apply(this);
                OnChanged();
            }
        }

        /// <summary>
        /// Diameter in decimetres.
        /// </summary>
        public float Diameter
        {
            get { return diameter; }
            set { diameter = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// Black powder that lifts the shell, in grams; 0 for a shell that is not fired from a
        /// mortar.
        /// </summary>
        public float LiftingCharge
        {
            get { return liftingCharge; }
            set { liftingCharge = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// How long the lifting charge burns in the mortar, in seconds.
        /// </summary>
        public float ChargeDuration
        {
            get { return chargeDuration; }
            set { chargeDuration = Math.Max(0, value); OnChanged(); }
        }

        /// <summary>
        /// Velocity of a shell without lifting charge at its start, in the frame of its parent.
        /// </summary>
        public Vector3 StartVelocity
        {
            get { return startVelocity; }
            set { startVelocity = value; }
        }

        [XmlIgnore]
        public bool HasLiftCharge
        {
            get { return liftingCharge > 0; }
        }

        /// <summary>
        /// Mass of a ball of the shell's diameter, in kg. A 100 mm shell weighs about 0.55 kg.
        /// </summary>
        [XmlIgnore]
        public float Mass
        {
            get
            {
                float d = diameter / 10f;
                return (float)(ShellDensity * Math.PI / 6 * d * d * d);
            }
        }

        /// <summary>
        /// Cross-section that the air drag acts on, in m².
        /// </summary>
        [XmlIgnore]
        public float ReferenceArea
        {
            get
            {
                float r = diameter / 20f;
                return (float)(Math.PI * r * r);
            }
        }

        /// <summary>
        /// Kinetic energy the lifting charge gives the shell, in joules.
        /// </summary>
        [XmlIgnore]
        public float LaunchEnergy
        {
            get { return liftingCharge * EnergyPerGramOfLift; }
        }

        /// <summary>
        /// The lifting charge the standard ratio gives a shell of the current diameter, in grams.
        /// </summary>
        internal float GetStandardLiftingCharge()
        {
            return Mass * 1000f * StandardLiftRatio;
        }

        /// <summary>
        /// In simple mode, takes diameter and lifting charge from the calibre; then the nodes below.
        /// </summary>
        public override void UpdateParameters()
        {
            if (sizeSelection == SizeSelectionEnum.Simple && size != null)
                size.Apply(this);
            base.UpdateParameters();
        }

        /// <summary>
        /// The velocity the lifting charge gives the shell, along the mortar's axis (Y turned by the
        /// mortar's rotation): speed = √(2·LaunchEnergy/Mass).
        /// </summary>
        internal Vector3 GetLaunchVelocity(Matrix mortarRotation)
        {
            float mass = Mass;
            float speed = mass > 0 ? (float)Math.Sqrt(2 * LaunchEnergy / mass) : 0;
            return Vector3.TransformNormal(new Vector3(0, speed, 0), mortarRotation);
        }

        /// <summary>
        /// The velocity the shell starts with from an upright mortar.
        /// </summary>
        private Vector3 GetStartVelocity()
        {
            return HasLiftCharge ? GetLaunchVelocity(Matrix.Identity) : startVelocity;
        }

        /// <summary>
        /// The highest point of the flight above the start, and the time to get there.
        /// </summary>
        public float PredictMaximumHeight(out float time)
        {
            return SlimEngine.ShellFlightSimulator.PredictMaximumHeightAboveGround(GetStartVelocity(), Mass, ReferenceArea, out time);
        }

        /// <summary>
        /// Height above the start at the given time of the flight.
        /// </summary>
        internal float PredictHeightAt(float time)
        {
            return SlimEngine.ShellFlightSimulator.PredictHeightAt(GetStartVelocity(), Mass, ReferenceArea, time);
        }

        public override bool AcceptsChild(Type childType)
        {
            return childType == typeof(BurstingCharge) || childType == typeof(Eruption) || childType == typeof(Tail);
        }

        /// <summary>
        /// A shell added below subshells is a subshell: thrown by its parent's burst, not lifted.
        /// </summary>
        public override void InitNew(MyTreeNode<BaseEffectNode>.TraversalStack s)
        {
            if (s.Count > 0 && s.Peek() is SubShells)
            {
                appearance = AppearanceEnum.SubShell;
                sizeSelection = SizeSelectionEnum.Advanced;
                diameter = 0.5f;
                liftingCharge = 0;
            }
            base.InitNew(s);
        }

        internal override IList<CueEvent> GetCueEvents()
        {
            var events = new List<CueEvent>();
            if (HasLiftCharge)
                events.Add(new CueEvent(0, CueEvent.EventTypeEnum.Launch));
            events.AddRange(base.GetCueEvents());
            return events;
        }

        protected override void GetTags(TagCollection list)
        {
            list.Add("Shell", Math.Round(diameter * 100).ToString(System.Globalization.CultureInfo.InvariantCulture) + " mm");
            base.GetTags(list);
        }

        /// <summary>
        /// A lifted shell shows the height of its flight.
        /// </summary>
        internal override void ApplyToSequencedChildren(FireworkLabel label)
        {
            if (HasLiftCharge)
            {
                float time;
                label.DrawValueLabel(PredictMaximumHeight(out time));
            }
            base.ApplyToSequencedChildren(label);
        }

        /// <summary>
        /// A 100 mm shell with one bursting charge of stars that explodes at the top of the flight.
        /// </summary>
        public static Shell NewDefaultShell()
        {
            var shell = new Shell();
            float apexTime;
            shell.PredictMaximumHeight(out apexTime);
            var charge = new BurstingCharge();
            charge.Delay = apexTime;
            charge.AddChild(new Stars());
            shell.AddChild(charge);
            return shell;
        }
    }
}
