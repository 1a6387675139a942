/*
 * Generates a sequence of cues between two movable bounds, fired across a set duration with an
 * optional timing curve. Changes to the effect (through Model), the override, timing, count,
 * duration or either bound rebuild the cues: setters call Recreate or OnRecreate, which runs the
 * subclass's RecreateInternal and then UpdateDuration. Subclasses can call InternalRecreate to
 * rescale the start times they produced onto FireDuration. OnRecreate does nothing until both
 * creator and the effect library are set; after loading, the library comes from the
 * deserialization user data. Export goes through an ASExportMethod whose fire mode is resolved
 * from SExportSettings at export time.
 */
namespace ZalraLix
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    
    using ZalraLix.Effects;
    using ZalraLix.UI;
    using ZalraLix.UI.Export;

    using SlimDX;
    
    using ZalraLix.UI.GenericUI;

    using SlimEngine;
    using ZalraLix.Choreography_Data_Model;

    
    [InheritAttributesFromInterface(typeof(ICueWithFirework))]
	[Serializable]
	public abstract class AutoSequence : CueCollection, IMySerializable, IAutoSequence, ICueWithFirework
	{
        /// <summary>
        /// Serialized effect identifier behind Model and Description; writing it here, unlike
        /// through Model, triggers no rebuild and no EffectIDChanged.
        /// </summary>
        [XmlElement(ElementName = "creator")]
        public EffectIdentifier creator { get; set; }

        /// <summary>
        /// Serialized override behind Ovr; writing it directly triggers no rebuild.
        /// </summary>
        [XmlElement(ElementName = "creatorOverride")]
        public Override creatorOverride { get; set; }

        [XmlIgnore]
        public EffectIdentifier Model
        {
            get
            {
                return creator;
            }
            // Raises EffectIDChanged before rebuilding, and calls Recreate directly, so unlike
            // OnRecreate it neither checks creator and the library nor runs UpdateDuration.
            set
            {
                creator = value;
                this.EffectIDChanged.Fire(this);
                Recreate();
            }
        }

        [XmlIgnore]
        public Override Ovr
        {
            get
            {
                return creatorOverride;
            }
            set
            {
                this.creatorOverride = value;
                this.Recreate();
            }
        }
        
        public event Action<ICueWithFirework> EffectIDChanged;
        public int FrontID { get; set; }

        public enum TimingEnum { [LdAttribute("Timing_Normal")] Normal, [LdAttribute("Timing_Slow_Down")] Slow_Down, [LdAttribute("Timing_Speed_Up")] Speed_Up };
        TimingEnum timing;
        [Priority(10)]
        [Context("cue_editor")]
        [EnumEditor]
        [LocDisplayName("Timing")]
        public TimingEnum Timing
        {
            get
            {
                return timing;
            }
            // Rebuilds on every assignment, even of the same value, through Recreate directly.
            set
            {
                timing = value;
                Recreate();
            }
        }
        AutoSequenceBounds start;

        protected abstract void RecreateInternal();

        /// <summary>
        /// Effect library used by rebuilds; OnRecreate skips all work while it is null.
        /// </summary>
        IEffectLibrary _lib;

        internal IEffectLibrary GetEffectLibrary()
        {
            return this._lib;
        }

        internal void SetEffectLibrary(IEffectLibrary library)
        {
            this._lib = library;
        }
        [Context("cue_editor")]
        [Recurse(LookUpTranslationForGroupboxText = true, GroupboxText = "Rotation_Start")]
        [System.ComponentModel.Browsable(false)]
        public AutoSequenceBounds Start
        {
            get
            {
                return start;
            }
            // Moves the Changed subscription from the old bounds to the new one, so only the
            // current bounds trigger rebuilds; the assignment itself does not rebuild.
            set
            {
                if (start != null)
                {
                    start.Changed -= OnRecreate;
                }
                start = value;
                if (start != null)
                {
                    start.Changed += OnRecreate;
                }
            }
        }

        AutoSequenceBounds end;
        [Context("cue_editor")]
        [Recurse(LookUpTranslationForGroupboxText = true, GroupboxText = "Rotation_End")]
        [System.ComponentModel.Browsable(false)]
        public AutoSequenceBounds End
        {
            get
            {
                return end;
            }
            set
            {
                if (end != null)
                {
                    end.Changed -= OnRecreate;
                }
                end = value;
                if (end != null)
                {
                    end.Changed += OnRecreate;
                }
            }
        }

        [XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public Vector3 StartPosition
        {
            get
            {
                return start.TransformedPosition;
            }
            // Writes through Start's front transform, then rebuilds explicitly; both accessors
            // dereference start, so Start must be assigned first.
            set
            {
                start.TransformedPosition = value;
                OnRecreate();
            }
        }
        [XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public Vector3 EndPosition
        {
            get
            {
                return end.TransformedPosition;
            }
            set
            {
                end.TransformedPosition = value;
                OnRecreate();
            }
        }

        // This only shows in export_as anyhow.
        [Priority(10)]
        [SubitemsCAEditor2.Attribute]
        [LocDisplayName("Addresses")]
        [System.ComponentModel.Browsable(false)]
        [Context("export_as")]
        public override BindingList<Cue> Items
        {
            // Returns the base collection's items list unchanged; the override only attaches
            // editor attributes.
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor for export settings and metadata overrides, then
        /// fills defaults. Start and End are attached before their positions are set, so the
        /// position changes raise Changed into OnRecreate.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected AutoSequence(IEffectLibrary lib, EffectIdentifier creator, Override ovr)
            : this()
        {
            this.Timing = TimingEnum.Normal;
            this.SetEffectLibrary(lib);
            this.creatorOverride = ovr;
            this.creator = creator;
            this.Start = new AutoSequenceBounds();
            this.End = new AutoSequenceBounds();
            // The defaults place the bounds 200 units apart on the X axis, centred on the origin.
            this.Start.Position = new Vector3(-100, 0, 0);
            this.End.Position = new Vector3(100, 0, 0);
            this.FireDuration = 1f;
            // 10 passes the MinCount check and differs from the initial 0, so it is stored and
            // triggers OnRecreate; FireDuration = 1 above does the same.
            this.Count = 10;
            this.SExportSettings = new StepperExportSettings();
        }

        /// <summary>
        /// Lower limit enforced by the Count setter.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public int MinCount
        {
            get
            {
                return 2;
            }
        }

        [Context("cue_editor")]
        [UI.GenericUI.RefreshOnBaseModelChanged]
        
        [LocDisplayName("Count")]
        [Priority(-10)]
        public int Count
        {
            get
            {
                return count;
            }
            // Values below MinCount, or equal to the current count, are ignored without error;
            // setting 1, for example, keeps the old count and does not rebuild.
            set
            {
                if (value >= this.MinCount && count != value)
                {
                    count = value;
                    OnRecreate();
                }
            }
        }
        int count;

        internal override int GetCount()
        {
            return Count;
        }

        [Priority(0)]
        [Context("cue_editor")]
        [UI.GenericUI.RefreshOnBaseModelChanged]
        
        [LocDisplayName("Duration")]
        public float FireDuration
        {
            get
            {
                return fireDuration;
            }
            // Accepts a positive value that differs from the current one, and 0 always, even when
            // already 0; negatives are dropped. Each accepted value triggers OnRecreate.
            set
            {
                if ((value > 0 && fireDuration != value) || value == 0)
                {
                    fireDuration = value;
                    OnRecreate();
                }
            }
        }

        float fireDuration;

        public override bool CanChangeDuration
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A negative request is clamped to 0 first, so it lands on the always-accepted 0 instead
        /// of being ignored by the setter.
        /// </summary>
        public override void SetFireDuration(float dur, int widthInPixels)
        {
            dur = Math.Max(0, dur);
            FireDuration = dur;
        }

        public override float GetFireDuration()
        {
            return FireDuration;
        }

        /// <summary>
        /// FireDuration divided by the Count minus one gaps between cues: 1 s with 10 cues gives 1
        /// / 9 ≈ 0.111 s. Math.Max keeps the divisor at least 1 for a count of 0 or 1.
        /// </summary>
        [XmlIgnore]
        public float Interval
        {
            get
            {
                return this.FireDuration / Math.Max(1, this.Count - 1);
            }
        }


        public override string Description
        {
            get
            {
                return this.Model.ToString();
            }
        }	

		[Recurse]
        [Context("export_as")]
        public StepperExportSettings SExportSettings { get; set; }

        /// <summary>
        /// Backing field shared by ASExportMethod and ExportMethod; ResetMethodsToDefault fills in
        /// a default when it is null.
        /// </summary>
        ASExportMethod exportMethod;
        public ASExportMethod ASExportMethod
        {
            get
            {
                return this.exportMethod;
            }
        }

        public override CueExportMethod ExportMethod
        {
            get
            {
                return this.exportMethod;
            }
            // Explicit cast: any CueExportMethod that is not an ASExportMethod throws
            // InvalidCastException, while null is stored as is.
            set
            {
                this.exportMethod = (ASExportMethod)value;
            }
        }
        public ZalraLix.Effects.MetadataOverridePerCue MetadataOvr { get; set; }

        /// <summary>
        /// Rebuilds unconditionally through the subclass; OnRecreate and Update are the guarded
        /// versions that also update the duration.
        /// </summary>
        public void Recreate()
        {
            RecreateInternal();
        }

        /// <summary>
        /// Rescales the items' existing start times so the latest lands at FireDuration, optionally
        /// mirrored in time and bent by Timing.
        /// </summary>
        protected void InternalRecreate(bool reverseInTime)
        {
            // Starts at 0, so negative start times never raise it; if every item sits at 0 or
            // FireDuration is 0, start times stay untouched and only UpdateDuration runs.
            float maxTime = 0;
            for (int i = 0; i < items.Count; i++)
            {
                maxTime = Math.Max(maxTime, items[i].StartTime);
            }
            // Yes, it actually breaks if you use a duration of 0. Additionally it's weird to ever use 0 as a duration.
            if (maxTime != 0 && FireDuration != 0)
            {
                // Converts the 0..maxTime span to 0..FireDuration; maxTime 9 with FireDuration 1
                // gives a ratio of 1/9.
                float maxTimeRatio = FireDuration / maxTime;
                foreach (Cue item in items)
                {
                    if (reverseInTime)
                    {
                        // Mirrors the order before the curve: with maxTime 9, an item at 0 moves
                        // to 9 and one at 2 moves to 7.
                        item.StartTime = maxTime - item.StartTime;
                    }
                    if (maxTime != 0)
                    {
                        // Normalised position, 0..1 for items between 0 and maxTime.
                        float timePositionPercent = item.StartTime / maxTime;

                        if (Timing == TimingEnum.Speed_Up)
                        {
                            // The square root pushes early items later, so gaps shrink toward the
                            // end. An item at 4.5 of 9 gives sqrt(0.5) ≈ 0.707, so 6.36, which
                            // scales to about 0.707 s with FireDuration 1.
                            item.StartTime = (float)Math.Sqrt(timePositionPercent) * maxTime;
                        }
                        else if (Timing == TimingEnum.Slow_Down)
                        {
                            // Squaring pulls items earlier, so gaps widen toward the end. An item
                            // at 4.5 of 9 gives 0.25 × 9 = 2.25, which scales to 0.25 s with
                            // FireDuration 1.
                            item.StartTime = (timePositionPercent * timePositionPercent) * maxTime;
                        }
                    }
                    // For the Normal case this maps 0..maxTime onto 0..FireDuration. For the
                    // curved cases StartTime is kept within 0..maxTime, so the same mapping
                    // applies.
                    item.StartTime *= (maxTimeRatio);
                }
            }
            // Runs whether or not the times were rescaled.
            UpdateDuration();
        }

        /// <summary>
        /// Adds both bounds after the base's elements, so they appear as sequence markers next to
        /// the cues.
        /// </summary>
        public override void GetAllPositionedElements(Cue3DCollection collection, bool ignoreSubchoreographyCues)
        {
            base.GetAllPositionedElements(collection, ignoreSubchoreographyCues);
            collection.Add(this.Start);
            collection.Add(this.End);
        }

        /// <summary>
        /// Collects IDs from every generated item first, then the base's own.
        /// </summary>
        public override void GetAllUsedFireworkIDs(IList<EffectIdentifier> idList)
        {
            foreach (Cue item in this.Items)
            {
                item.GetAllUsedFireworkIDs(idList);
            }
            base.GetAllUsedFireworkIDs(idList);
        }

        /// <summary>
        /// The library must come back from the deserialization user data before OnRecreate, which
        /// otherwise skips the rebuild; the cast throws if UserData holds another type.
        /// </summary>
        public override void OnDeserialized(DeserializationArgs args)
        {
            SetEffectLibrary((FireworkEffectLibrary)args.UserData);
            OnRecreate();
            base.OnDeserialized(args);
        }

        /// <summary>
        /// Leaves the library, the bounds and the count unset.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected AutoSequence()
            : base()
        {
            this.SExportSettings = new StepperExportSettings();
            this.MetadataOvr = new MetadataOverridePerCue();
        }

        /// <summary>
        /// Points the copy's bounds at the same Front objects as this instance's bounds.
        /// </summary>
        internal override Cue CreateCopy(FireworkEffectLibrary library)
        {
            AutoSequence copy = (AutoSequence)base.CreateCopy(library);
            copy.Start.Front = this.Start.Front;
            copy.End.Front = this.End.Front;
            return copy;
        }


        /// <summary>
        /// Guarded rebuild that does nothing until both creator and the library are set.
        /// DelayCueVCUpdate is raised before the rebuild and duration update and lowered after
        /// them, so nested calls keep it balanced.
        /// </summary>
        protected void OnRecreate()
        {
            if (this.creator != null)
            {
                if (this.GetEffectLibrary() != null)
                {
                    this.DelayCueVCUpdate++;
                    this.Recreate();
                    UpdateDuration();
                    this.DelayCueVCUpdate--;
                }
            }
        }
        // This will flip and reverse the sequence. Useful in certain cases because it also reverses the timing,
        // For example, left->right / slow_down will become basically the same as right->left / speed up.
        internal void SwapBounds()
        {
            // Swapping through the setters moves each Changed subscription along with its bounds;
            // each bound ends with exactly one subscription.
            AutoSequenceBounds tmp = this.Start;
            this.Start = this.End;
            this.End = tmp;
            this.Recreate();
        }

        internal void NegatePositions()
        {
            // Negating all three components mirrors each bound through the origin, so (-100, 0, 0)
            // becomes (100, 0, 0). Each position setter triggers OnRecreate before the rotations
            // are mirrored.
            this.StartPosition *= -1f;
            this.EndPosition *= -1f;
            this.Start.MortarRotation = this.Start.MortarRotation.Mirror();
            this.End.MortarRotation = this.End.MortarRotation.Mirror();
        }

        /// <summary>
        /// Public entry point to the guarded rebuild.
        /// </summary>
        public void Update()
        {
            this.OnRecreate();
        }

        /// <summary>
        /// Fills in missing export settings and a missing export method with defaults and keeps
        /// existing ones.
        /// </summary>
        internal override void ResetMethodsToDefault(Cue.FireModeHolder args)
        {
            if (SExportSettings == null)
            {
                SExportSettings = new StepperExportSettings();
            }
            if (this.exportMethod == null)
            {
                this.exportMethod = new ASExportMethod();
            }
        }

        /// <summary>
        /// Resolves the fire mode from this sequence's settings on each call and stores it on the
        /// export method, then lets that same method build the cues for the given time.
        /// </summary>
        internal override void AddExportCues(float time, Cue.GetCuesForFiringArgs args, IList<ZalraLix.Export.ExportCue> exportCues, ZalraLix.Export.ChannelAssignmentConverter converter)
        {
            this.exportMethod.Mode = this.SExportSettings.ResolveFireMode(args.FireMode);
            this.ExportMethod.GetExportCues(this, time, exportCues, converter);
        }

        /// <summary>
        /// Returns 0 when both bounds add environment height. Otherwise it passes the start Y
        /// paired with 0 and the end Y paired with 1 to MyMath.Lerp, with t choosing the point
        /// between them.
        /// </summary>
        internal float GetHeightAtTime(float t)
        {
            if (ShouldAddEnvironmentHeight())
            {
                return 0f;
            }
            float p1 = Start.TransformedPosition.Y;
            float p2 = End.TransformedPosition.Y;
            return MyMath.Lerp(0, p1, 1, p2, t);
        }

        /// <summary>
        /// True only when both bounds add environment height, so a single manually heightened bound
        /// is enough to switch to the bound heights.
        /// </summary>
        internal bool ShouldAddEnvironmentHeight()
        {
            return start.AddEnvironmentHeightForFiring && end.AddEnvironmentHeightForFiring;
        }
    }
}
