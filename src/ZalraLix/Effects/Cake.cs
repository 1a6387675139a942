/*
 * Groups child effects into a timed firing sequence and derives its duration, interesting times
 * and cue events from that sequence. Each child effect root added gets one sequence entry with one
 * repetition. GetUnrolledItems expands the entries into shots with start times, and GetDuration,
 * GetTimeInfo and GetCueEvents all read from that expansion. Entries hold live node references
 * that are not serialized. BeforeSerialized numbers the children and copies their IDs into the
 * entries, and OnDeserialized relinks entries by matching those IDs, so the two must run as a
 * pair. Removing a child also drops every entry that pointed to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
namespace ZalraLix.Effects
{
    [XmlInclude(typeof(FanShapeDescription))]
    [Ld("Cake")]
    public class Cake : RootEffectNode, IEffectNode, IEffectRoot
    {
        private CakeSequenceList sequence;
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public CakeSequenceList Sequence
        {
            get { return this.sequence; }
            set { this.sequence = value; }
        }

        private FanShapeDescription shape;
        public FanShapeDescription Shape
        {
            get { return this.shape; }
            set { this.shape = value; }
        }

        private float interval;
        public float Interval
        {
            get { return this.interval; }
            set { this.interval = value; }
        }

        private int autoAssignedIndex;
        public int AutoAssignedIndex
        {
            get { return this.autoAssignedIndex; }
            set { this.autoAssignedIndex = value; }
        }	

        private float perShotVariance;
        public float PerShotVariance
        {
            get { return this.perShotVariance; }
            set { this.perShotVariance = value; }
        }

        private float intervalVariance;
        public float IntervalVariance
        {
            get { return this.intervalVariance; }
            set { this.intervalVariance = value; }
        }


        public Cake()
        {
            Sequence = new CakeSequenceList();
            Shape = new FanShapeDescription();

            UIText = L.Loc("Cake");
            Interval = 0.4f;
            AutoAssignedIndex = 1;
            IntervalVariance = 0.05f;
            PerShotVariance = 0f;
        }

        public override bool AcceptsChild(Type childType)
        {
            // Sun is the only effect root type refused; Cake is itself an IEffectRoot, so a cake
            // may hold another cake.
            return typeof(IEffectRoot).IsAssignableFrom(childType) && !childType.Equals(typeof(Sun));
        }
        public override BaseEffectNode AddChild(BaseEffectNode node)
        {
            if ((node as IEffectRoot) != null)
                (node as IEffectRoot).AllowRenaming = true;
            return base.AddChild(node);
        }

        public override void OnDeserialized(DeserializationArgs args)
        {
            // Each entry is matched by a linear scan of the children. An entry whose NodeID
            // matches no child, such as the -1 written for an unassigned entry, keeps a null Node.
            var allFES = GetChildrenByType<RootEffectNode>();

            foreach (var entry in Sequence)
            {
                foreach (var fE in allFES)
                {
                    if (entry.NodeID == fE.ID)
                    {
                        entry.Node = fE;
                        break;
                    }
                }
            }
            // Children loaded from file get renaming enabled, the same as children added through
            // AddChild and OnChildAdded.
            foreach (RootEffectNode fe in allFES)
                fe.AllowRenaming = true;
            base.OnDeserialized (args);
        }

        protected override void OnChildAdded(BaseEffectNode child)
        {
            if (child as RootEffectNode != null)
            {
                (child as RootEffectNode).AllowRenaming = true;
                // An unnamed child gets its text plus the running counter. With AutoAssignedIndex
                // 1, the first child is named with " 1" and the counter moves to 2. The counter is
                // never decremented on removal, so suffixes are not reused.
                if (String.IsNullOrEmpty((child as RootEffectNode).UserDefinedName))
                {
                    (child as RootEffectNode).UserDefinedName = child.ToString() + " " + AutoAssignedIndex;
                    AutoAssignedIndex++;
                }
            }
            if (child is IEffectRoot)
            {
                // New effect roots are appended in the order they are added, each with one
                // repetition.
                Sequence.Add(new CakeSequenceEntry() { Node = (RootEffectNode)child, Repetitions = 1 });
            }
            base.OnChildAdded(child);
        }
        protected override void OnChildRemoved(BaseEffectNode child)
        {
            // Walks backwards so RemoveAt does not shift indexes still to be visited, and removes
            // every entry that references the child, not only the first.
            for (int i = Sequence.Count - 1; i >= 0; i--)
            {
                if (Sequence[i].Node == child)
                    Sequence.RemoveAt(i);
            }
            base.OnChildRemoved(child);
        }

        public override void BeforeSerialized(SerializationArgs args)
        {
            // IDs start at 1 so that -1 stays free to mark an entry with no node. The numbering is
            // reassigned on every save, so IDs only mean something between a save and the load
            // that reads it.
            int mapKey = 1;
            foreach (var fe in GetChildrenByType<IEffectRoot>())
                fe.ID = mapKey++;

            foreach (var entry in Sequence)
            {
                if (entry.Node == null)
                    entry.NodeID = -1;
                else
                    entry.NodeID = entry.Node.ID;
            }
            base.BeforeSerialized(args);
        }
        protected override void GetTags(TagCollection list)
        {
            list.Add("Cake", "Cake");
        }
        private sealed class TimedNode
        {
            public readonly BaseEffectNode node;
            public readonly float startTime;
            public TimedNode(BaseEffectNode child, float time)
            {
                node = child;
                startTime = time;
            }
        }
        /// <summary>
        /// Returns when the last-finishing shot ends, not when the last shot starts.
        /// </summary>
        internal override float GetDuration()
        {
            float dur;
            GetTimeInfo(out dur, null);
            return dur;
        }
        /// <summary>
        /// Example: shots at 0 and 0.4 with durations 2 and 1 give endTime max(2, 1.4) = 2 and
        /// interesting times 0.5 and 0.65. A null node counts as zero duration, and a null list
        /// computes only endTime.
        /// </summary>
        public void GetTimeInfo(out float endTime, List<float> listOfInterestingTimes)
        {
            endTime = 0;
            foreach (var entry in GetUnrolledItems())
            {
                float dur = entry.node == null ? 0 : entry.node.GetDuration();
                endTime = Math.Max(endTime, entry.startTime + dur);
                if (listOfInterestingTimes != null)
                    listOfInterestingTimes.Add(entry.startTime + (dur * .25f));
            }
            if (listOfInterestingTimes != null)
                listOfInterestingTimes.Sort();
        }


        internal override IList<CueEvent> GetCueEvents()
        {
            var res = new List<CueEvent>();
            foreach (var entry in GetUnrolledItems())
            {
                if (entry.node != null)
                    foreach (var cue in entry.node.GetCueEvents())
                        res.Add(new CueEvent(cue.StartTime + entry.startTime, cue.Type));
            }
            return res;
        }
        /// <summary>
        /// Example with Interval 0.4: entries A×2 then B×1, where B has a 0.1 override, give A at
        /// 0, A at 0.4 and B at 0.8. An override changes the gap after its own shots, not the gap
        /// before them. Entries with zero or negative Repetitions add no shots.
        /// </summary>
        private IList<TimedNode> GetUnrolledItems()
        {
            float time;
            var res = new List<TimedNode>();
            time = 0;
            foreach (var entry in Sequence)
            {
                for (int i = 0; i < entry.Repetitions; i++)
                {
                    res.Add(new TimedNode(entry.Node, time));
                    if (entry.HasIntervalOverride)
                        time += entry.IntervalOverride;
                    else
                        time += Interval;
                }
            }
            return res;
        }

        /// <summary>
        /// With children A and B, this produces A×3, B×3, A×2, B×2, A×1, B×1, and it replaces any
        /// existing entries.
        /// </summary>
        internal void PopulateSequence()
        {
            Sequence.Clear();
            //Add 3 fires in each position, first 3, then only 2,then the last.
            int sequenceCount = 3;
            for (int i = 0; i < sequenceCount; i++)
            {
                foreach (RootEffectNode fe in GetChildrenByType<RootEffectNode>())
                    Sequence.Add(new CakeSequenceEntry() { Node = fe, Repetitions = sequenceCount - i });
            }
        }
        internal override void ApplyToSequencedChildren(FireworkLabel label)
        {
            foreach (var v in Children)
            {
                // Only children referenced by at least one sequence entry receive the label.
                if (Sequence.Any(entry => entry.Node == v))
                    v.ApplyToSequencedChildren(label);
            }
        }
        public int NrShots
        {
            get
            {
                // Equals the number of shots GetUnrolledItems produces when no Repetitions value
                // is negative.
                return Sequence.Sum(a=>a.Repetitions);
            }
        }
        public class CakeSequenceEntry:IMyListeditorItem
        {
            private int nodeID;
            public int NodeID
            {
                get { return this.nodeID; }
                set { this.nodeID = value; }
            }

            private int repetitions;
            public int Repetitions
            {
                get { return this.repetitions; }
                set { this.repetitions = value; }
            }


            [XmlIgnore]
			public string IntervalOverrideString
            {
                // IntervalOverride is stored in seconds and shown in milliseconds; for example,
                // 0.25 is shown as "250 ms". A negative value means no override and is shown as
                // empty text.
                get { return IntervalOverride < 0 ? String.Empty : (IntervalOverride * 1000).ToString(CultureInfo.InvariantCulture) + " ms"; }
                // Empty text clears the override to -1. Stripping the "ms" leaves a trailing space
                // that float parsing accepts, so "250 ms" stores 0.25. Text that fails to parse
                // leaves the override unchanged.
                set { if (value.Length == 0) IntervalOverride = -1; else { if (value.EndsWith(" ms")) value = value.Substring(0, value.Length - 2); float d; if (float.TryParse(value, out d)) IntervalOverride = d / 1000; } }
            }
            private float intervalOverride;
            public float IntervalOverride
            {
                get { return this.intervalOverride; }
                set { this.intervalOverride = value; }
            }
            
            private RootEffectNode node;
            [XmlIgnore]
            public RootEffectNode Node
            {
                get { return this.node; }
                set { this.node = value; }
            }


            public CakeSequenceEntry()
            {
                Repetitions = 1;
                // -1 marks no override. HasIntervalOverride tests >= 0, so an override of exactly
                // 0 fires the next shot at the same time as this one.
                IntervalOverride = -1;
            }

            public CakeSequenceEntry Clone()
            {
                var rv = new CakeSequenceEntry();
                rv.NodeID = NodeID;
                rv.Repetitions= Repetitions;
                // The Node reference is shared, so the clone and the original point at the same
                // effect node.
                rv.Node = Node;
                rv.IntervalOverride = IntervalOverride;
                return rv;
            }

            public bool IsFullyAssigned {get { return Node != null; }}
            public bool HasIntervalOverride
            {
                get { return IntervalOverride >= 0; }
            }
        }

        public class CakeSequenceList : BindingList<CakeSequenceEntry>
        {
            public CakeSequenceList()
            {
                // Lets bound list editors add, edit and remove entries.
                AllowNew = AllowEdit = AllowRemove = true;
            }
        }
    }
}
