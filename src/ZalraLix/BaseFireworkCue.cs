using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using SlimDX;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.Export;

namespace ZalraLix
{
    /// <summary>
    /// A cue that launches one firework effect from one mortar: the effect comes from the
    /// library by Model and Ovr, the mortar stands at Position (relative to the cue's front)
    /// with MortarRotation. When playback reaches the cue, the show loads its prepared effect.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(FireworkCue))]
    [XmlInclude(typeof(ASElement))]
    public abstract class BaseFireworkCue : Cue, ICue3D, ICueWithFirework, IFrontElement, IMySerializable
    {
        private EffectIdentifier model;
        private Override ovr;
        private MetadataOverridePerCue metadataOvr;
        private Vector3 position;
        private MortarRotation3 mortarRotation;
        private int frontID = -1;

        [NonSerialized]
        private Front front;
        [NonSerialized]
        private IEffectLibrary library;
        [NonSerialized]
        private FireworkEffect effect;
        [NonSerialized]
        private bool delayUpdate;

        public event Action<ICueWithFirework> EffectIDChanged;

        public event System.Action FrontChanged;

        protected BaseFireworkCue()
        {
            this.metadataOvr = new MetadataOverridePerCue();
            this.mortarRotation = MortarRotation3.FromAngle(0f);
        }

        protected BaseFireworkCue(EffectIdentifier effect, Override ovr, IEffectLibrary library)
            : this()
        {
            this.library = library;
            this.model = effect;
            this.ovr = ovr ?? Override.None;
            UpdateEffect();
        }

        #region ICueWithFirework

        public EffectIdentifier Model
        {
            get { return model; }
            set
            {
                model = value;
                UpdateEffect();
                if (EffectIDChanged != null)
                {
                    EffectIDChanged(this);
                }
                OnChanged();
            }
        }

        public Override Ovr
        {
            get { return ovr; }
            set
            {
                ovr = value;
                UpdateEffect();
                OnChanged();
            }
        }

        public MetadataOverridePerCue MetadataOvr
        {
            get { return metadataOvr; }
            set { metadataOvr = value; }
        }

        /// <summary>
        /// Looks the effect up again, e.g. after the library changed.
        /// </summary>
        public void Update()
        {
            UpdateEffect();
            OnChanged();
        }

        #endregion

        /// <summary>
        /// The effect this cue launches, or null when the library does not hold it.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public FireworkEffect Effect
        {
            get { return effect; }
        }

        /// <summary>
        /// Finds the effect in the library and takes its length and name; a cue whose effect is
        /// missing keeps a length of one second.
        /// </summary>
        private void UpdateEffect()
        {
            if (library != null && model != null)
            {
                effect = library.Find(model, ovr);
            }
            else
            {
                effect = null;
            }
            DisableChangeNotifications();
            Duration = effect != null ? Math.Max(effect.GetDuration(), 0.1f) : 1f;
            EnableChangeNotifications();
            SetTitleSilently(GetUsedFireworkIdsText());
        }

        #region ICue3D

        public Vector3 Position
        {
            get { return position; }
            set
            {
                position = value;
                RaiseChangedUnlessDelayed();
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public float Radius
        {
            get { return 0.1f; }
        }

        public MortarRotation3 MortarRotation
        {
            get { return mortarRotation; }
            set
            {
                mortarRotation = value;
                RaiseChangedUnlessDelayed();
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public Matrix MortarRotationMatrix
        {
            get { return MortarRotation.Matrix; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public float MortarDiameter
        {
            get { return effect != null ? effect.MortarDiameter : 0f; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public Cue3DType Type
        {
            get { return Cue3DType.Mortar; }
        }

        /// <summary>
        /// While set, edits of position and rotation raise no change; clearing it raises one.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool DelayUpdate
        {
            set
            {
                delayUpdate = value;
                if (!delayUpdate)
                {
                    OnChanged();
                }
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual bool CanUserEdit
        {
            get { return true; }
        }

        /// <summary>
        /// A front with a manual height switches the terrain height off for firing.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual bool AddEnvironmentHeightForFiring
        {
            get { return Front == null || !Front.EnableManualHeight; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual bool AddEnvironmentHeightInGUI
        {
            get { return Front == null; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual float UserDefinedHeight
        {
            get { return 0f; }
        }

        /// <summary>
        /// The mortar position in the scene: Position mapped through the front, if any.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual Vector3 TransformedPosition
        {
            get
            {
                if (Front == null)
                {
                    return Position;
                }
                return Front.Transform(Position);
            }
        }

        #endregion

        #region IFrontElement

        public int FrontID
        {
            get { return frontID; }
            set { frontID = value; }
        }

        /// <summary>
        /// The front is not stored in the file; FrontID links it again on loading.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual Front Front
        {
            get { return front; }
            set
            {
                if (front != value)
                {
                    front = value;
                    if (FrontChanged != null)
                    {
                        FrontChanged();
                    }
                    RaiseChangedUnlessDelayed();
                }
            }
        }

        #endregion

        private void RaiseChangedUnlessDelayed()
        {
            if (!delayUpdate)
            {
                OnChanged();
            }
        }

        public override string GenericName
        {
            get { return L.Loc("Firework"); }
        }

        public override string Description
        {
            get { return model != null ? model.ToString() : string.Empty; }
        }

        [XmlIgnore]
        public override Vector3? WorldSpacePosition
        {
            get { return TransformedPosition; }
        }

        /// <summary>
        /// Position, angle and start time are written to the file unless a subclass places the
        /// cue by itself.
        /// </summary>
        protected virtual bool ShouldSerializePositionAngleTime()
        {
            return true;
        }

        public override bool ShouldSerializeStartTime()
        {
            return ShouldSerializePositionAngleTime();
        }

        public bool ShouldSerializePosition()
        {
            return ShouldSerializePositionAngleTime();
        }

        public bool ShouldSerializeMortarRotation()
        {
            return ShouldSerializePositionAngleTime();
        }

        /// <summary>
        /// The mortar the effect is launched from, in scene coordinates.
        /// </summary>
        internal Mortar CreateMortar()
        {
            return new Mortar(TransformedPosition, MortarRotationMatrix);
        }

        internal PendingLaunch CreatePendingLaunch()
        {
            return new PendingLaunch(this);
        }

        /// <summary>
        /// Reaching the cue launches its effect, which the scheduler has prepared ahead.
        /// </summary>
        internal override void OnFirstPlayCue(FireworkShow show, float localTimeStamp, CuePlayingArgs args)
        {
            if (effect != null)
            {
                show.LoadCue(this);
            }
        }

        public override IList<CueEvent> GetImportantEventsLocal()
        {
            if (effect == null)
            {
                return new List<CueEvent>();
            }
            return new List<CueEvent>(effect.GetCueEvents());
        }

        public override int GetNrUsed(EffectIdentifier id)
        {
            return model != null && model.Equals(id) ? 1 : 0;
        }

        internal override int GetCount()
        {
            return 1;
        }

        public override void GetAllUsedFireworkIDs(IList<EffectIdentifier> idList)
        {
            if (model != null)
            {
                idList.Add(model);
            }
        }

        public override void GetAllUsedFireworkEffects(IList<FireworkEffect> list)
        {
            if (effect != null)
            {
                list.Add(effect);
            }
        }

        public override void GetAllPositionedElements(Cue3DCollection collection, bool ignoreSubchoreographyCues)
        {
            collection.Add(this);
        }

        /// <summary>
        /// A single firework takes one channel of the firing system.
        /// </summary>
        internal override void ResetMethodsToDefault(FireModeHolder fireMode)
        {
            ExportMethod = new SingleChannelMethod();
        }

        /// <summary>
        /// The library comes with the loading (it is the deserialization user data).
        /// </summary>
        public override void OnDeserialized(DeserializationArgs args)
        {
            IEffectLibrary lib = args != null ? args.UserData as IEffectLibrary : null;
            if (lib != null)
            {
                library = lib;
            }
            if (ovr == null)
            {
                ovr = Override.None;
            }
            if (metadataOvr == null)
            {
                metadataOvr = new MetadataOverridePerCue();
            }
            UpdateEffect();
            base.OnDeserialized(args);
        }
    }
}
