using System;
using System.Xml.Serialization;

namespace ZalraLix
{
    /// <summary>
    /// Where and how a cue is shown in the timeline: its track, its free Y position (trigger
    /// mode) and its height in tracks. Cues hand out copies through Clone so that an edited
    /// viewstate is only applied when it is assigned back.
    /// </summary>
    [Serializable]
    public class CueViewstate
    {
        private int trackNr;
        private int yCoordinate;
        private float heightInTracks = 1f;
        private bool preview;

        [NonSerialized]
        private bool selectAfterAdding = true;

        public CueViewstate()
        {
        }

        /// <summary>
        /// The viewstate a new cue starts with: first track, one track high, selected once it is
        /// added.
        /// </summary>
        public static CueViewstate ExpandOverride()
        {
            CueViewstate ret = new CueViewstate();
            ret.HeightInTracks = 1f;
            ret.SelectAfterAdding = true;
            return ret;
        }

        public int TrackNr
        {
            get { return trackNr; }
            set { trackNr = Math.Max(0, value); }
        }

        public int YCoordinate
        {
            get { return yCoordinate; }
            set { yCoordinate = value; }
        }

        /// <summary>
        /// Music cues may span several tracks (1, 2 or 4); all other cues use one.
        /// </summary>
        public float HeightInTracks
        {
            get { return heightInTracks; }
            set { heightInTracks = value; }
        }

        public bool Preview
        {
            get { return preview; }
            set { preview = value; }
        }

        /// <summary>
        /// When set, the choreography selects the cue as it is added. Not stored in the show file.
        /// </summary>
        [XmlIgnore]
        public bool SelectAfterAdding
        {
            get { return selectAfterAdding; }
            set { selectAfterAdding = value; }
        }

        /// <summary>
        /// Height of the cue's panel: with 20-pixel cues, one track gives 20 pixels and two give
        /// 41, as the gap between the tracks is covered too.
        /// </summary>
        [XmlIgnore]
        public int HeightInPixels
        {
            get
            {
                int trackHeight = GlobalSettings.CurrentUserSettings.CueHeightInPixelsConverted + 1;
                return Math.Max(1, (int)Math.Round(HeightInTracks * trackHeight) - 1);
            }
        }

        public CueViewstate Clone()
        {
            return (CueViewstate)this.MemberwiseClone();
        }

        /// <summary>
        /// Older files carry no height; such cues get the one-track default.
        /// </summary>
        public void OnDeserialized(DeserializationArgs args)
        {
            if (HeightInTracks <= 0f || float.IsNaN(HeightInTracks))
            {
                HeightInTracks = 1f;
            }
            SelectAfterAdding = true;
        }
    }
}
