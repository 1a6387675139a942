using System;

namespace ZalraLix
{
    /// <summary>
    /// A point in time inside a cue that the timeline marks and snaps to: an explosion of an
    /// effect, or a beat of the music. Times are relative to the start of the cue.
    /// </summary>
    [Serializable]
    public struct CueEvent : ITimed
    {
        public enum EventTypeEnum
        {
            Launch = 0,
            Explosion = 1,
            MusicBeat = 2,
        }

        private float startTime;
        private EventTypeEnum type;
        private bool belongsToMusicPhrase;

        public CueEvent(float startTime, EventTypeEnum type)
            : this(startTime, type, false)
        {
        }

        public CueEvent(float startTime, EventTypeEnum type, bool belongsToMusicPhrase)
        {
            this.startTime = startTime;
            this.type = type;
            this.belongsToMusicPhrase = belongsToMusicPhrase;
        }

        public float StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public EventTypeEnum Type
        {
            get { return type; }
        }

        /// <summary>
        /// True for the beats that a music phrase spreads between its start and end.
        /// </summary>
        public bool BelongsToMusicPhrase
        {
            get { return belongsToMusicPhrase; }
        }

        public bool IsMusicBeta
        {
            get { return type == EventTypeEnum.MusicBeat; }
        }

        public bool IsExplosion
        {
            get { return type == EventTypeEnum.Explosion; }
        }
    }
}
