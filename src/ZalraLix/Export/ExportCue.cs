using System;
using System.Collections.Generic;
using System.Globalization;
using SlimDX;
using SlimEngine.Helper;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;

namespace ZalraLix.Export
{
    /// <summary>
    /// One firing of the exported show: a cue, or one part of a stepper, on its channel. Times are
    /// in seconds from the show start, angles in radians (NaN where there is no single angle).
    /// </summary>
    public abstract class ExportCue
    {
        private string exploGroup = string.Empty;

        protected ExportCue(ChannelAssignmentConverter caconv)
        {
            ExportSettings = caconv;
        }

        /// <summary>
        /// The converter of the firing system that formats this cue's channel.
        /// </summary>
        public ChannelAssignmentConverter ExportSettings { get; private set; }

        public abstract float GlobalStartTime { get; }

        public abstract ChannelAssignment ChannelAsg { get; }

        public abstract Cue ParentCue { get; }

        public abstract int NrFireworks { get; }

        /// <summary>
        /// The effect fired, or null for cues without a firework.
        /// </summary>
        public abstract EffectIdentifier UsedFirework { get; }

        public abstract Vector3? WorldSpacePosition { get; }

        public virtual Override Override
        {
            get { return null; }
        }

        public virtual float AngleInRad
        {
            get { return float.NaN; }
        }

        public virtual Front Front
        {
            get { return null; }
        }

        /// <summary>
        /// A name that groups cues exploding together; empty when the cue is in no group.
        /// </summary>
        public virtual string ExploGroup
        {
            get { return exploGroup; }
            set { exploGroup = value; }
        }

        public virtual string StepperDescriptionOrEmpty
        {
            get { return string.Empty; }
        }

        public virtual Range<float> AngleInRad_ForMultiple
        {
            get { return new Range<float>(float.NaN, float.NaN); }
        }

        public virtual IList<Vector3> WorldSpacePositions
        {
            get { return new Vector3[0]; }
        }

        public IAddress Module
        {
            get { return ChannelAsg.Module; }
        }

        public IAddress Pin
        {
            get { return ChannelAsg.Pin; }
        }

        /// <summary>
        /// Module and pin as the firing system writes them, e.g. "3,12".
        /// </summary>
        public string FullAddress
        {
            get { return ExportSettings.FormatAssignment(ChannelAsg); }
        }

        public float FiringTime
        {
            get { return GlobalStartTime; }
        }

        /// <summary>
        /// The start time in milliseconds, rounded to whole tenths of a second: 12.34 s gives 12300.
        /// </summary>
        public int FiringTimeMsRounded100
        {
            get { return (int)Math.Round(GlobalStartTime * 10f, MidpointRounding.AwayFromZero) * 100; }
        }

        /// <summary>
        /// The name of the front the cue is launched from, empty without a front.
        /// </summary>
        public string AreaName
        {
            get
            {
                var front = Front;
                if (front == null || front.Name == null)
                    return string.Empty;
                return front.Name;
            }
        }

        public string EffectNameWithoutAuthor
        {
            get
            {
                var id = UsedFirework;
                if (ReferenceEquals(id, null) || id.Name == null)
                    return string.Empty;
                return id.Name;
            }
        }

        public string Description
        {
            get { return ToString(); }
        }

        /// <summary>
        /// The title of the music for a music cue, empty for every other cue.
        /// </summary>
        public string MusicTitleOrEmpty
        {
            get
            {
                var music = ParentCue as MusicCue;
                if (music == null || string.IsNullOrEmpty(music.MusicFileName))
                    return string.Empty;
                return System.IO.Path.GetFileNameWithoutExtension(music.MusicFileName);
            }
        }

        /// <summary>
        /// The mortar angle in whole degrees, empty where there is no single angle.
        /// </summary>
        public string AngleDegrees
        {
            get { return AngleStringInDegrees(AngleInRad, "0"); }
        }

        /// <summary>
        /// The start time rounded to the given number of decimals, so that equal times compare
        /// equal.
        /// </summary>
        public TimeSpan GetGSTasTimespan(int decimals)
        {
            return TimeSpan.FromSeconds(Math.Round(GlobalStartTime, decimals));
        }

        /// <summary>
        /// Seconds rounded to the given number of decimals, in milliseconds: 1.2346 with 3 gives 1235.
        /// </summary>
        public static int TimeToMS(float seconds, int decimals)
        {
            return (int)Math.Round(Math.Round((double)seconds, decimals) * 1000.0);
        }

        /// <summary>
        /// An angle in radians as degrees in the given number format; NaN gives an empty string.
        /// </summary>
        public static string AngleStringInDegrees(float angleInRad, string format)
        {
            if (float.IsNaN(angleInRad))
                return string.Empty;
            return (angleInRad * 180.0 / Math.PI).ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
