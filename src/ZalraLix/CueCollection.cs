using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;

namespace ZalraLix
{
    /// <summary>
    /// A cue that holds other cues, each timed relative to the start of the collection. It is
    /// the base of the choreography itself, of sub-choreographies and of the generated
    /// sequences. Its duration is the latest end of its cues.
    /// </summary>
    [Serializable]
    public class CueCollection : Cue
    {
        /// <summary>
        /// Handed to BeforeItemAdded listeners; clearing Allow keeps the cue out.
        /// </summary>
        public sealed class BeforeItemAddedArgs
        {
            public readonly Cue Item;
            public bool Allow = true;

            internal BeforeItemAddedArgs(Cue item)
            {
                Item = item;
            }
        }

        protected readonly BindingList<Cue> items = new BindingList<Cue>();

        [NonSerialized]
        private Action<Cue> itemAdded;
        [NonSerialized]
        private Action<Cue> itemRemoved;
        [NonSerialized]
        private Action<BeforeItemAddedArgs> beforeItemAdded;

        public CueCollection()
        {
        }

        public event Action<Cue> ItemAdded { add { itemAdded += value; } remove { itemAdded -= value; } }

        public event Action<Cue> ItemRemoved { add { itemRemoved += value; } remove { itemRemoved -= value; } }

        public event Action<BeforeItemAddedArgs> BeforeItemAdded { add { beforeItemAdded += value; } remove { beforeItemAdded -= value; } }

        /// <summary>
        /// The cues of this collection. Cues added or removed through Add and Remove raise the
        /// item events; the list itself is what the show file stores.
        /// </summary>
        public virtual BindingList<Cue> Items
        {
            get { return items; }
        }

        public override string GenericName
        {
            get { return L.Loc("SubChoreography"); }
        }

        public override string Description
        {
            get { return GetUsedFireworkIdsText(); }
        }

        /// <summary>
        /// Adds the cue unless a BeforeItemAdded listener refuses it. Returns whether it was added.
        /// </summary>
        public bool Add(Cue cue)
        {
            if (cue == null)
            {
                throw new ArgumentNullException("cue");
            }
            BeforeItemAddedArgs args = new BeforeItemAddedArgs(cue);
            if (beforeItemAdded != null)
            {
                beforeItemAdded(args);
            }
            if (!args.Allow)
            {
                return false;
            }
            items.Add(cue);
            OnItemAdded(cue);
            return true;
        }

        /// <summary>
        /// Removes the cue; a cue that is not in this collection is ignored.
        /// </summary>
        public void Remove(Cue cue)
        {
            if (cue == null || !items.Remove(cue))
            {
                return;
            }
            OnItemRemoved(cue, false);
            cue.HandleDelete();
        }

        protected virtual void OnItemAdded(Cue cue)
        {
            cue.CueChanged += OnChildChanged;
            UpdateDuration();
            if (itemAdded != null)
            {
                itemAdded(cue);
            }
        }

        /// <param name="delayUpdateDuration">When set, the caller updates the duration itself
        /// after removing several cues.</param>
        protected virtual void OnItemRemoved(Cue cue, bool delayUpdateDuration)
        {
            cue.CueChanged -= OnChildChanged;
            if (!delayUpdateDuration)
            {
                UpdateDuration();
            }
            if (itemRemoved != null)
            {
                itemRemoved(cue);
            }
        }

        private void OnChildChanged(Cue cue)
        {
            OnAnyCueChanged(cue);
        }

        protected virtual void OnAnyCueChanged(Cue cue)
        {
            UpdateDuration();
        }

        /// <summary>
        /// The duration runs to the latest end of the contained cues; an empty collection has
        /// none.
        /// </summary>
        protected virtual void UpdateDuration()
        {
            float end = 0f;
            foreach (Cue cue in items)
            {
                end = Math.Max(end, cue.EndTime);
            }
            Duration = end;
        }

        /// <summary>
        /// Drops the listeners of the item events, e.g. when the collection is closed.
        /// </summary>
        internal virtual void ResetPlaybackHandlers()
        {
            itemAdded = null;
            itemRemoved = null;
            beforeItemAdded = null;
        }

        /// <summary>
        /// Plays the collection and then each cue whose span the tick touches, in the cue's own
        /// time. A cue whose span the playback has left is stopped.
        /// </summary>
        internal override void Perform(FireworkShow show, float localTimeStamp, float previousTimeStamp, SlimEngine.ITimer realTimeTimer, CuePlayingArgs args)
        {
            base.Perform(show, localTimeStamp, previousTimeStamp, realTimeTimer, args);
            // A copy, because a performing cue may change the list.
            foreach (Cue cue in items.ToList())
            {
                float local = localTimeStamp - cue.StartTime;
                float previous = previousTimeStamp - cue.StartTime;
                if (local >= 0f && previous <= cue.Duration)
                {
                    cue.Perform(show, local, previous, realTimeTimer, args);
                }
                if (cue.IsPerforming && (local > cue.Duration || local < 0f))
                {
                    cue.StopPerform();
                }
            }
        }

        protected override void OnStopPerform()
        {
            foreach (Cue cue in items)
            {
                if (cue.IsPerforming)
                {
                    cue.StopPerform();
                }
            }
            base.OnStopPerform();
        }

        /// <summary>
        /// The direct children of the given type.
        /// </summary>
        public IList<T> GetChildrenByType<T>() where T : class
        {
            return items.OfType<T>().ToList();
        }

        public override IList<Cue> GetChildren()
        {
            return new List<Cue>(items);
        }

        public override void GetAllElements(IList<Cue> cueList)
        {
            base.GetAllElements(cueList);
            foreach (Cue cue in items)
            {
                cue.GetAllElements(cueList);
            }
        }

        public override void GetAllPositionedElements(Cue3DCollection collection, bool ignoreSubchoreographyCues)
        {
            foreach (Cue cue in items)
            {
                if (ignoreSubchoreographyCues && cue is SubChoreography)
                {
                    continue;
                }
                cue.GetAllPositionedElements(collection, ignoreSubchoreographyCues);
            }
        }

        /// <summary>
        /// Adds the identifiers used by the contained cues that the list does not hold yet.
        /// </summary>
        public override void GetAllUsedFireworkIDs(IList<EffectIdentifier> idList)
        {
            List<EffectIdentifier> used = new List<EffectIdentifier>();
            foreach (Cue cue in items)
            {
                cue.GetAllUsedFireworkIDs(used);
            }
            foreach (EffectIdentifier id in used)
            {
                if (!idList.Contains(id))
                {
                    idList.Add(id);
                }
            }
        }

        public override void GetAllUsedFireworkEffects(IList<FireworkEffect> list)
        {
            foreach (Cue cue in items)
            {
                cue.GetAllUsedFireworkEffects(list);
            }
        }

        public override int GetNrUsed(EffectIdentifier id)
        {
            int ret = 0;
            foreach (Cue cue in items)
            {
                ret = checked(ret + cue.GetNrUsed(id));
            }
            return ret;
        }

        internal override int GetCount()
        {
            int ret = 0;
            foreach (Cue cue in items)
            {
                ret += cue.GetCount();
            }
            return ret;
        }

        public override IList<CueEvent> GetImportantEventsLocal()
        {
            List<CueEvent> ret = new List<CueEvent>();
            foreach (Cue cue in items)
            {
                foreach (CueEvent cueEvent in cue.GetImportantEventsLocal())
                {
                    CueEvent shifted = cueEvent;
                    shifted.StartTime += cue.StartTime;
                    ret.Add(shifted);
                }
            }
            return ret;
        }

        /// <summary>
        /// The innermost cues starting between time and time + lookAhead (both included), in
        /// choreography time order. Cues inside nested collections count with their absolute
        /// start.
        /// </summary>
        internal List<Cue> GetNextSubItemsSorted(float time, float lookAhead)
        {
            List<KeyValuePair<float, Cue>> found = new List<KeyValuePair<float, Cue>>();
            CollectSubItems(this, 0f, time, time + lookAhead, found);
            return found.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToList();
        }

        private static void CollectSubItems(CueCollection collection, float offset, float from, float to, IList<KeyValuePair<float, Cue>> found)
        {
            foreach (Cue cue in collection.items)
            {
                float start = offset + cue.StartTime;
                CueCollection inner = cue as CueCollection;
                if (inner != null)
                {
                    if (start <= to)
                    {
                        CollectSubItems(inner, start, from, to, found);
                    }
                }
                else if (start >= from && start <= to)
                {
                    found.Add(new KeyValuePair<float, Cue>(start, cue));
                }
            }
        }

        public override void BeforeSerialized(SerializationArgs args)
        {
            foreach (Cue cue in items)
            {
                cue.BeforeSerialized(args);
            }
            base.BeforeSerialized(args);
        }

        /// <summary>
        /// The cues of a loaded or cloned collection are deserialized first, then hooked up as if
        /// they had been added.
        /// </summary>
        public override void OnDeserialized(DeserializationArgs args)
        {
            foreach (Cue cue in items)
            {
                cue.OnDeserialized(args);
                cue.CueChanged -= OnChildChanged;
                cue.CueChanged += OnChildChanged;
            }
            UpdateDuration();
            base.OnDeserialized(args);
        }
    }
}
