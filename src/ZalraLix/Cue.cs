using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalraLix.Effects;
using ZalraLix.UI;
using System.Diagnostics.CodeAnalysis;
using ZalraLix.Export;
using SlimEngine;
using SlimDX;

namespace ZalraLix
{
    /// <summary>
    /// An abstract class which contains cues (like mortar fires, subchoreographies). This is what you actually want to add onto a choreography.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(MusicCue))]
    [System.Xml.Serialization.XmlInclude(typeof(Battery))]
    [System.Xml.Serialization.XmlInclude(typeof(Choreography))]
    [System.Xml.Serialization.XmlInclude(typeof(BaseModel))]
    [System.Xml.Serialization.XmlInclude(typeof(Choreography_Data_Model.Front))]
    [System.Xml.Serialization.XmlInclude(typeof(EffectIdentifier))]
    [System.Xml.Serialization.XmlInclude(typeof(Choreography_Data_Model.SubChoreography))]
    [System.Xml.Serialization.XmlInclude(typeof(Stepper))]
    [System.Xml.Serialization.XmlInclude(typeof(AutoSequence))]
    [System.Xml.Serialization.XmlInclude(typeof(CameraMove))]
    [System.Xml.Serialization.XmlInclude(typeof(CueCollection))]
    [System.Xml.Serialization.XmlInclude(typeof(BakedCameraMove))]	
    [System.Xml.Serialization.XmlInclude(typeof(BaseFireworkCue))]
	[System.Xml.Serialization.XmlInclude(typeof(Override))]
    [System.Xml.Serialization.XmlInclude(typeof(AutoSequenceBounds))]
    [System.Xml.Serialization.XmlInclude(typeof(SingleBeatInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(PhraseInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(BeatInfo))]
    public abstract class Cue : BaseModel, IMySerializable, INotifyPropertyChanged, ITimed
    {
        [System.Xml.Serialization.XmlIgnore]
        public float _temp_globalStarttime;

        private Action<Cue> cueChanged;

        /// <summary>
        /// Raised when the cue is taken out of its choreography.
        /// </summary>
        [field: NonSerialized]
        public event Action Deleted;

        internal void OnDeleted()
        {
            if (Deleted != null)
                Deleted();
        }
        /// <summary>
        /// Triggered when the cue changes (it is only fired when the Changed method is called!).
        /// </summary>
        public event Action<Cue> CueChanged
        {
            // Delegates are immutable, so Combine builds a new one; CompareExchange only publishes
            // it if no other thread swapped the field meanwhile, otherwise the loop retries with
            // the newer value.
            add
            {
                Action<Cue> cr = cueChanged;
                Action<Cue> old;
                do
                {
                    old = cr;
                    Action<Cue> p = (Action<Cue>)System.Delegate.Combine(old, value);
                    cr = System.Threading.Interlocked.CompareExchange<Action<Cue>>(ref cueChanged, p, old);
                } while (cr != old);
            }
            // Same retry loop as add, so a concurrent add or remove is never lost.
            remove
            {
                Action<Cue> cr = cueChanged;
                Action<Cue> old;
                do
                {
                    old = cr;
                    Action<Cue> p = (Action<Cue>)System.Delegate.Remove(old, value);
                    cr = System.Threading.Interlocked.CompareExchange<Action<Cue>>(ref cueChanged, p, old);
                } while (cr != old);
            }
        }

        private PropertyChangedEventHandler changed;
        /// <summary>
        /// Triggered when the cue changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Same lock-free add as CueChanged: retry until the field still holds the delegate the
            // new one was built from.
            add
            {
                PropertyChangedEventHandler cr = changed;
                PropertyChangedEventHandler old;
                do
                {
                    old = cr;
                    PropertyChangedEventHandler p = (PropertyChangedEventHandler)System.Delegate.Combine(old, value);
                    cr = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref changed, p, old);
                } while (cr != old);
            }
            remove
            {
                PropertyChangedEventHandler cr = changed;
                PropertyChangedEventHandler old;
                do
                {
                    old = cr;
                    PropertyChangedEventHandler p = (PropertyChangedEventHandler)System.Delegate.Remove(old, value);
                    cr = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref changed, p, old);
                } while (cr != old);
            }
        }

        /// <summary>
        /// If true, show the effects used by this cue in the context menu.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual bool ShowUsedEffectsInContextMenu
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Get the local name of this cue. Used in the automatic titles (if RML is enabled) (overridden)
        /// </summary>
        public abstract string GenericName { get; }

        /// <summary>
        /// Gates the OnChanged calls in the setters; Disable/EnableChangeNotifications and
        /// SetTitleSilently toggle it.
        /// </summary>
        private bool fireChanged = true;
        private float startTime = 0;
        private int delayCueVCUpdate = 0;
        private float duration;
        private string title = String.Empty;
        private string customCom;

        /// <summary>
        /// Unserialized data which contains the current cue state (position, expand, selected) in the currently visited UI editor.
        /// </summary>
        [BrowsableAttribute(false)]
        protected CueViewstate viewState;

        private bool isPerforming;
        private ChannelAssignment chAssignment;

        /// <summary>
        /// Returns the number of used elements of the specified id (overridden)
        /// </summary>
        /// <param name="id">Element to search</param>
        public abstract int GetNrUsed(EffectIdentifier id);

        /// <summary>
        /// Number of fireworks the cue fires (its firing channels); cues without fireworks have none.
        /// </summary>
        internal virtual int GetCount()
        {
            return 0;
        }

        /// <summary>
        /// Initializes a new instance of the Cue class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected Cue()
        {
            // ResetMethodsToDefault is virtual and runs here, so a derived override executes
            // before the derived constructor body has run.
            CustomComment = String.Empty;
            // The ChAssignment setter calls OnChanged whatever fireChanged is, so this raises
            // change events during construction.
            ChAssignment = new ChannelAssignment();
            // New cues start one second long; derived setters may replace this.
            Duration = 1;
            IsPerforming = false;
            viewState = CueViewstate.ExpandOverride();
            ResetMethodsToDefault(FireModeHolder.DefaultFireMode);
        }

        /// <summary>
        /// Returns the description of this element (for example for help on the mortar in the plan). (overridden)
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public abstract string Description { get; }

        /// <summary>
        /// Gets and sets the start time. A value less than 0 will result in a value of 0.
        /// </summary>
        [BrowsableAttribute(false)]
        public float StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                // Clamped rather than rejected, e.g. -2.5 is stored as 0.
                if (value < 0)
                    value = 0;

                // Setting the current value again raises no change event.
                if (startTime != value)
                {
                    startTime = value;

                    if (fireChanged)
                        OnChanged();
                }
            }
        }

        /// <summary>
        /// The delay in cue timeline polling ticks before the cue is set changed. After the timer elapses, the cue is marked changed.
        /// </summary>
        public int DelayCueVCUpdate
        {
            get
            {
                return delayCueVCUpdate;
            }
            set
            {
                if (value != delayCueVCUpdate)
                {
                    delayCueVCUpdate = value;
                    // Only reaching zero raises OnChanged; other values are only stored.
                    if (value == 0) //0 = ok!
                        OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets and (protected) sets the duration. A negative value will result in a value of 0.
        /// </summary>
        [BrowsableAttribute(false), System.Xml.Serialization.XmlIgnore]
        public float Duration
        {
            get
            {
                return duration;
            }
            protected set
            {
                // Negative durations clamp to 0, so EndTime is never before StartTime.
                if (value < 0)
                    value = 0;

                if (duration != value)
                {
                    duration = value;

                    if (fireChanged)
                        OnChanged();
                }
            }
        }

        /// <summary>
        /// Support method to allow the disabling of automatic "changed" events.
        /// </summary>
        internal void DisableChangeNotifications()
        {
            fireChanged = false;
        }

        /// <summary>
        /// Support method to allow the enabling of automatic "changed" events.
        /// </summary>
        internal void EnableChangeNotifications()
        {
            fireChanged = true;
        }

        /// <summary>
        /// Gets and sets the title.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore, BrowsableAttribute(false)]
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                // No equality check here, so assigning the same title still raises a change event
                // unless notifications are off.
                title = value;

                if (fireChanged)
                    OnChanged();
            }
        }


        /// <summary>
        /// Order is CueChanged, then the base notification, then PropertyChanged, which always
        /// names "CustomComment" whichever property actually changed.
        /// </summary>
        protected override void OnChanged()
        {
            if (cueChanged != null)
                cueChanged(this);

            base.OnChanged();

            if (changed != null)
                changed(this, new PropertyChangedEventArgs("CustomComment"));
        }

        /// <summary>
        /// Allows changing the title without firing changed events.
        /// </summary>
        /// <param name="title"></param>
        internal void SetTitleSilently(string title)
        {
            // Restores the previous flag instead of forcing true, so calling this inside a
            // DisableChangeNotifications block keeps notifications off.
            var oldFireChanged = fireChanged;
            fireChanged = false;
            this.Title = title;
            fireChanged = oldFireChanged;
        }

        /// <summary>
        /// Gets/sets a custom comment on the cue.
        /// </summary>
        public string CustomComment
        {
            get
            {
                return customCom;
            }
            set
            {
                if (customCom != value)
                {
                    // Null is stored as an empty string, so the getter never returns null after
                    // this setter runs.
                    if (value == null)
                        value = String.Empty;

                    customCom = value;

                    if (fireChanged)
                        OnChanged();
                }
            }
        }


        /// <summary>
        /// Gets the end time of the cue.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore, BrowsableAttribute(false)]
        public float EndTime
        {
            get
            {
                // E.g. StartTime 2 and Duration 1.5 give an EndTime of 3.5.
                return StartTime + Duration;
            }
        }

        /// <summary>
        /// Gets the start time of the cue relative to the choreography, adding up the start times of all its parents.
        /// </summary>
        internal static double GetAbsoluteStartTime(Cue cue, Choreography myStoryboard)
        {
            // Without a choreography only the local start time is known.
            if (myStoryboard == null) 
                return cue.StartTime;

            Stack<Cue> stack;
            float result = 0;
            // Adds the start times of the cues on the path, then the cue's own, e.g. parent at 10
            // plus local 2.5 gives 12.5; the sum is built in float and widened to double.
            myStoryboard.GetPathToCue(cue, out stack);
            foreach (var a in stack)
            {
                result += a.StartTime;
            }
            return result + cue.StartTime;

        }

        /// <summary>
        /// Returns the CueViewstate for this Cue.
        /// </summary>
        public virtual CueViewstate ViewState
        {
            get
            {
                return viewState;
            }
            set
            {
                viewState = value;

                if (fireChanged)
                    OnChanged();
            }
        }

        /// <summary>
        /// Gets and sets a value indicating whether this cue is currently playing.
        /// </summary>
        [BrowsableAttribute(false), System.Xml.Serialization.XmlIgnore]
        public bool IsPerforming
        {
            get
            {
                return isPerforming;
            }
            set
            {
                isPerforming = value;
            }
        }

        /// <summary>
        /// Some cues (mortar fires and subchoreographies) can change their duration manually. This flag indicates that a cue has this behavior.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore, BrowsableAttribute(false)]
        public virtual bool CanChangeDuration
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets all cues contained inside the cue/subchoreography.
        /// </summary>
        /// <returns>List of children; including recursion (that is, when recursion is applicable).</returns>
        public virtual IList<Cue> GetChildren()
        {
            // A fresh list each call, so callers may modify it freely.
            return new List<Cue>(0);
        }

        /// <summary>
        /// Calculates the "real" duration (in seconds) of the cue (overridden). "Real" duration applies to firework cues and holds all cues in account, i.e. returns the longest one as duration.
        /// </summary>
        /// <returns></returns>
        public virtual float GetFireDuration()
        {
            return 0;
        }

        /// <summary>
        /// Sets the firework duration of the cue, saving firework durations (overridden)
        /// </summary>
        /// <param name="duration">New duration</param>
        public virtual void SetFireDuration(float duration, int widthInPixels)
        {
        }

        /// <summary>
        /// Sets the firework duration of the cue, saving firework duarations.
        /// </summary>
        /// <param name="duration">New duration</param>
        public void SetFireDuration(float duration)
        {
            // Passes 0 as the pixel width.
            SetFireDuration(duration, 0);
        }

        [ZalraLix.UI.Export.ChannelAssignmentEditor.Attribute]
        [UI.ContextAttribute("export"), UI.LocDisplayNameAttribute("Address")]
        public ChannelAssignment ChAssignment
        {
            get
            {
                return chAssignment;
            }
            set
            {
                // Unsubscribes from the previous assignment so it stops raising this cue's change
                // events.
                if (chAssignment != null)
                    chAssignment.PropertyChanged -= ChAssignment_Changed;
                chAssignment = value;
                if (chAssignment != null)
                    chAssignment.PropertyChanged += ChAssignment_Changed;
                // Raised even when change notifications are disabled.
                OnChanged();
            }
        }

        void ChAssignment_Changed(object sender, PropertyChangedEventArgs e)
        {
            OnChanged();
        }

        /// <param name="returnNullIfNotAssigned">if true and if the cue isn't assigned, return null.</param>
        public virtual string GetFormattedChannelAssignments(bool returnNullIfNotAssigned, ChannelAssignmentConverter caConv)
        {
            // When the caller does not ask for null, unassigned channels are still formatted.
            if (returnNullIfNotAssigned && !ChAssignment.IsAssigned)
            {
                return null;
            }
            else
            {
                return caConv.FormatAssignment(ChAssignment);
            }
        }

        public virtual CueExportMethod ExportMethod { get; set; }


        /// <summary>
        /// Returns all elements (this included) in a list (include subchoreographies in this list, including their cues)
        /// </summary>
        /// <returns>List with all elements</returns>
        public virtual void GetAllElements(IList<Cue> cueList)
        {
            cueList.Add(this);
        }

        public void GetAllElementsExceptSelf(IList<Cue> cueList)
        {
            this.GetAllElements(cueList);
            // GetAllElements adds this cue, and Remove drops only its first occurrence.
            cueList.Remove(this);
        }

        public void GetAllElements<CueType>(IList<CueType> cueList)
            where CueType : class
        {
            var list = new List<Cue>();
            this.GetAllElements(list);
            foreach (var cue in list)
            {
                // Cues that are not of the requested type are skipped.
                var o = cue as CueType;
                if (o != null)
                    cueList.Add(o);
            }
        }

        public IList<CueType> GetAllElements<CueType>()
            where CueType : class
        {
            var list = new List<CueType>();
            this.GetAllElements<CueType>(list);
            return list;
        }

        /// <summary>
        /// Adds the identifiers of all fireworks used by this cue to the list.
        /// </summary>
        /// <param name="idList">List to fill</param>
        public virtual void GetAllUsedFireworkIDs(IList<EffectIdentifier> idList)
        {

        }

        public virtual void GetAllUsedFireworkEffects(IList<FireworkEffect> list)
        {
        }

        public abstract void GetAllPositionedElements(Cue3DCollection collection, bool ignoreSubchoreographyCues);

        public virtual IList<CueEvent> GetImportantEventsLocal()
        {
            return new List<CueEvent>();
        }

        public bool TryGetNearestEvent(float time, float timeDistance, out CueEvent _event)
        {
            // Searches both directions with no filter.
            return TryFindNearest<CueEvent, CueEvent>(GetImportantEventsLocal(), time, timeDistance, TimeSearchDirection.Both, out _event, null);
        }

        internal static bool TryGetNearest<T1>(List<T1> eventList, float time, float timeDistance, TimeSearchDirection direction, out T1 nearestForethrowEvent) where T1 : ITimed
        {
            return TryFindNearest<T1, T1>(eventList, time, timeDistance, direction, out nearestForethrowEvent, null);
        }

        /// <summary>
        /// Returns the matching event closest to time. nearestEvent is filled even when the result
        /// is false: with events at 1.0 and 3.0, time 2.4 and timeDistance 0.5, it holds the 3.0
        /// event but returns false.
        /// </summary>
        internal static bool TryFindNearest<T, T2>(IList<T2> eventList, float time, float timeDistance, TimeSearchDirection direction, out T nearestEvent, Func<T2, bool> predicate)
            where T : ITimed, T2
            where T2 : ITimed
        {
            nearestEvent = default(T);
            if (predicate == null)
            {
                // Without a predicate every item qualifies.
                predicate = delegate(T2 item)
                {
                    return true;
                };
            }
            // Empty list: false, with nearestEvent left at its default.
            if (eventList.Count == 0)
            {
                return false;
            }
            T nearest = default(T);
            bool found = false;
            for (int i = 0; i < eventList.Count; i++)
            {
                if (predicate(eventList[i]))
                {
                    if (found)
                    {
                        // A candidate must be strictly closer, so on equal distance the earlier
                        // item in the list wins.
                        if (Math.Abs(eventList[i].StartTime - time) >= Math.Abs(nearest.StartTime - time))
                        {
                            continue;
                        }
                    }
                    // Left accepts events at or before time, Right at or after; the boundary time
                    // counts for both.
                    if (direction == TimeSearchDirection.Both || (direction == TimeSearchDirection.Left && eventList[i].StartTime <= time) || (direction == TimeSearchDirection.Right && eventList[i].StartTime >= time))
                    {
                        // Only items that are also of type T can become the result.
                        if (eventList[i] is T)
                        {
                            nearest = (T)eventList[i];
                            found = true;
                        }
                    }
                }
            }
            nearestEvent = nearest;
            // timeDistance is inclusive: an event exactly that far away is accepted.
            if (found && (Math.Abs(nearest.StartTime - time) <= timeDistance))
            {
                return true;
            }
            return false;
        }

        public bool HasMusicBeats()
        {
            foreach (var a in GetImportantEventsLocal())
            {
                if (a.IsMusicBeta)
                    return true;
            }
            return false;
        }

        public bool IsPlayingAt(float time)
        {
            // Both ends are inclusive, so a zero-length cue plays exactly at its StartTime.
            return time >= StartTime && time <= EndTime;
        }

        public override void OnDeserialized(DeserializationArgs args)
        {
            base.OnDeserialized(args);
            // The view state is restored after the base has finished its own deserialization.
            viewState.OnDeserialized(args);
        }

        public class GetCuesForFiringArgs
        {
            /// <summary>
            /// Shared instance: single fire mode, without resetting methods or deleting addresses.
            /// </summary>
            public static readonly GetCuesForFiringArgs ReadOnly = new GetCuesForFiringArgs(StepperFireMode.One, false);

            internal StepperFireMode FireMode;
            internal bool ResetMethodsAndDeleteAddresses;
            public GetCuesForFiringArgs(StepperFireMode m, bool resetMethodsAndDeleteAddresses)
            {
                FireMode = m;
                ResetMethodsAndDeleteAddresses = resetMethodsAndDeleteAddresses;
            }
        }

        internal sealed class FireModeHolder
        {
            /// <summary>
            /// Used by the Cue constructor to set the initial export methods.
            /// </summary>
            public static FireModeHolder DefaultFireMode = new FireModeHolder(StepperFireMode.Multiple);

            public readonly StepperFireMode FireMode;
            public FireModeHolder(StepperFireMode fireMode)
            {
                FireMode = fireMode;
            }
        }

        internal void GetCuesForFiring(float rt, GetCuesForFiringArgs fireArgs, IList<ExportCue> exportCues, ChannelAssignmentConverter converter)
        {
            // Replacing the export method first means the cues below are produced with the default
            // method.
            if (fireArgs.ResetMethodsAndDeleteAddresses)
            {
                ResetMethodsToDefault(new FireModeHolder(fireArgs.FireMode));
            }
            AddExportCues(rt, fireArgs, exportCues, converter);
        }

        internal virtual void AddExportCues(float rt, GetCuesForFiringArgs fireArgs, IList<ExportCue> exportCues, ChannelAssignmentConverter converter)
        {
            this.ExportMethod.GetExportCues(this, rt, exportCues, converter);
        }

        internal virtual void ResetMethodsToDefault(FireModeHolder fireMode)
        {
            // The base cue exports with NoChannelExportMethod until a derived class or caller sets
            // another.
            ExportMethod = new NoChannelExportMethod();
        }

        internal virtual void HandleDelete()
        {
            OnDelete();
        }

        /// <summary>
        /// Generates the title automatically, based on the settings.
        /// </summary>
        /// <returns>Automatic title.</returns>
        internal string GetUsedFireworkIdsText()
        {
            List<EffectIdentifier> effects = new List<EffectIdentifier>();
            GetAllUsedFireworkIDs(effects);
            if (effects.Count == 0)
            {
                return String.Empty;
            }
            else if (effects.Count == 1)
            {
                return effects[0].ToString();
            }
            else
            {
                // E.g. three effects give the first effect's text followed by the localized phrase
                // with every "x" replaced by "2".
                return effects[0].ToString() + andxmore.Replace("x", (effects.Count - 1).ToString());
            }
        }

        /// <summary>
        /// Localized once per instance when the field is initialized, which happens before the
        /// constructor body.
        /// </summary>
        private string andxmore = "Rocket" + " " + L.Loc("and x more");

        /// <summary>
        /// Returns the time of the first explosion of this cue, shifted by the given offset.
        /// </summary>
        internal bool TryGetExplosionTime(float offset, out float explosionTime)
        {
            explosionTime = 0;
            // Takes the first explosion in list order, not necessarily the earliest in time.
            foreach (var a in GetImportantEventsLocal())
            {
                if (a.IsExplosion)
                {
                    explosionTime = a.StartTime + offset;
                    return true;
                }
            }
            return false;
        }

        internal virtual void Perform(FireworkShow show, float localTimeStamp, float previousTimeStamp, ITimer realTimeTimer, CuePlayingArgs args)
        {
            // In a sync-only pass, only music cues are performed.
            if (args.DoOnlySync && !(this is MusicCue))
            {
                return;
            }

            // First-play is detected when playback crosses local time 0 between the previous and
            // current tick, e.g. previous -0.02 and current 0.01.
            if (!IsPerforming && localTimeStamp >= 0 && previousTimeStamp <= 0)
            {
                //only on the first call
                OnFirstPlayCue(show, localTimeStamp, args);
            }
            // Set after OnFirstPlayCue, so that hook still sees IsPerforming as false.
            IsPerforming = true;

            OnPerform(show, localTimeStamp, realTimeTimer, args);
        }

        public virtual void StopPerform()
        {
            IsPerforming = false;
            OnStopPerform();
        }

        internal virtual void OnPerform(FireworkShow show, float localTimeStamp, ITimer realTimeTimer, CuePlayingArgs args)
        {
        }

        protected virtual void OnStopPerform()
        {
        }

        internal virtual void OnFirstPlayCue(FireworkShow show, float localTimeStamp, CuePlayingArgs args)
        {
        }

        public virtual bool ShouldSerializeStartTime()
        {
            return true;
        }

        internal virtual Cue CreateCopy(FireworkEffectLibrary library)
        {
            Cue result;
            // The clone is built by serializing and deserializing against the effect library.
            result = SerializeHelper.Clone<Cue>(this, library);
            var front = result as ZalraLix.Choreography_Data_Model.IFrontElement;
            if (front != null)
            {
                // The clone gets the same Front object as the source.
                front.Front = (this as ZalraLix.Choreography_Data_Model.IFrontElement).Front;
            }
            return result;
        }

        internal virtual void OnAddedToChoreography(Choreography c)
        {
        }

        /// <summary>
        /// Called when the cue is the selected one or changes while selected; a hook for cues
        /// that follow the selection.
        /// </summary>
        internal virtual void OnViewStateChanged(Choreography choreography)
        {
        }

        /// <summary>
        /// Moves the playhead to the end of the cue, for cues that support it.
        /// </summary>
        internal virtual void SeekToEnd(Choreography choreo)
        {
        }

        /// <summary>
        /// Resets the channel assignment automatically unless it is fixed.
        /// </summary>
        internal virtual void FixChannelAssignment()
        {
            // A fixed assignment is left untouched.
            if (!ChAssignment.IsFixed)
                ChAssignment.ResetAutomatically();
        }

        public class ForEachCueArgs
        {
            internal Cue TargetCue;
            internal float Time;

            internal ForEachCueArgs(Cue cue, float time)
            {
                TargetCue = cue;
                Time = time;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual Vector3? WorldSpacePosition
        {
            // The base cue has no position in world space.
            get { return null; }
        }
    }
}
