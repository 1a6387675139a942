using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZalraLix
{
    /// <summary>
    /// A marker set in the beat editor on a music cue, timed relative to the start of the music.
    /// Each marker turns into the beat events that the timeline draws and snaps to.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(SingleBeatInfo))]
    [XmlInclude(typeof(PhraseInfo))]
    public abstract class BeatInfo : ITimed
    {
        private float startTime;

        protected BeatInfo()
        {
        }

        public float StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        internal abstract void ToCueEvents(IList<CueEvent> events);
    }

    /// <summary>
    /// One beat on its own.
    /// </summary>
    [Serializable]
    public class SingleBeatInfo : BeatInfo
    {
        public SingleBeatInfo()
        {
        }

        internal override void ToCueEvents(IList<CueEvent> events)
        {
            events.Add(new CueEvent(StartTime, CueEvent.EventTypeEnum.MusicBeat));
        }
    }

    /// <summary>
    /// A phrase from StartTime to EndTime with NrOfBeats evenly spaced beats. EndTime is NaN until
    /// the phrase is ended in the beat editor; an open phrase only marks its start.
    /// </summary>
    [Serializable]
    public class PhraseInfo : BeatInfo
    {
        private float endTime = float.NaN;
        private int nrOfBeats;

        public PhraseInfo()
        {
        }

        public float EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        /// <summary>
        /// Number of beat intervals in the phrase (0 to 512). Zero or less counts as one, so the
        /// phrase then marks only its start and end.
        /// </summary>
        public int NrOfBeats
        {
            get { return nrOfBeats; }
            set { nrOfBeats = value; }
        }

        /// <summary>
        /// E.g. a phrase of 2 s with 4 beats gives 0.5 s. NaN while the phrase is open.
        /// </summary>
        [XmlIgnore]
        public float DurationOfOneBeat
        {
            get
            {
                if (float.IsNaN(EndTime))
                {
                    return float.NaN;
                }
                return (EndTime - StartTime) / Math.Max(1, NrOfBeats);
            }
        }

        internal override void ToCueEvents(IList<CueEvent> events)
        {
            if (float.IsNaN(EndTime))
            {
                events.Add(new CueEvent(StartTime, CueEvent.EventTypeEnum.MusicBeat, true));
                return;
            }
            // Both ends are beats: 4 intervals give 5 events.
            int count = Math.Max(1, NrOfBeats);
            float step = DurationOfOneBeat;
            for (int i = 0; i <= count; i++)
            {
                events.Add(new CueEvent(StartTime + i * step, CueEvent.EventTypeEnum.MusicBeat, true));
            }
        }
    }
}
