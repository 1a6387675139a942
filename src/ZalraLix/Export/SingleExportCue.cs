/*
 * Adapts a single choreography cue for export. Its start time is the cue's own start plus an
 * offset fixed at construction, and channel, position and count are read from the cue on every
 * access. Firework-only data comes from the cue when it is an ICueWithFirework or FireworkCue;
 * otherwise null, NaN or empty results are returned. Stepper-related members always report
 * nothing, since this class represents one cue.
 */
using SlimEngine.Helper;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Collections.Generic;
using ZalraLix.Effects;
using ZalraLix.Choreography_Data_Model;
using SlimDX;
using System.Windows.Forms;

namespace ZalraLix.Export
{

    public class SingleExportCue : ExportCue
    {
        private readonly Cue cue;
        /// <summary>
        /// Offset added to the cue's start time rather than an absolute time.
        /// </summary>
        private readonly float globalStartTime;

        public SingleExportCue(Cue parentCueAsCue, float timeOffset, ChannelAssignmentConverter caconv)
            : base(caconv)
        {
            cue = parentCueAsCue;
            globalStartTime = timeOffset;
        }


        public override Cue ParentCue
        {
            get { return cue; }
        }

        public override ChannelAssignment ChannelAsg
        {
            get { return this.ParentCue.ChAssignment; }
        }

        public override float GlobalStartTime
        {
            // For example, a cue starting at 2.5 with an offset of 10 exports at 12.5.
            get { return this.ParentCue.StartTime + globalStartTime; }
        }

        public override int NrFireworks
        {
            get { return ParentCue.GetCount(); }
        }

        public override EffectIdentifier UsedFirework
        {
            get
            {
                // Cues that carry no firework model yield null, so callers must handle a missing
                // firework.
                var cueWithFw = ParentCue as ICueWithFirework;
                if (cueWithFw != null) return cueWithFw.Model;
                return null;
            }
        }

        public override string ToString()
        {
            string eff;
            // Falls back to the cue's generic name when the effect name is empty, so the label is
            // not blank.
            if (EffectNameWithoutAuthor != string.Empty) eff = EffectNameWithoutAuthor;
            else eff = ParentCue.GenericName;
            Contract.Assert(eff != null);
            return eff;
        }


        public override Vector3? WorldSpacePosition
        {
            get { return ParentCue.WorldSpacePosition; }
        }

        #region Virtuals
        public override Override Override
        {
            get
            {
                var cueWithFw = ParentCue as ICueWithFirework;
                if (cueWithFw != null) return cueWithFw.Ovr;
                return null;
            }
        }


        public override float AngleInRad
        {
            get
            {
                // NaN marks cues that have no mortar rotation, such as non-firework cues.
                var fwCue = ParentCue as FireworkCue;
                if (fwCue != null) return fwCue.MortarRotation.AngleZ;
                return float.NaN;
            }
        }


        public override Front Front
        {
            get
            {
                var fwCue = ParentCue as Choreography_Data_Model.FireworkCue;
                if (fwCue != null) return fwCue.Front;
                return null;
            }
        }

        public override string StepperDescriptionOrEmpty
        {
            // A single cue has no stepper, so the description is always empty.
            get { return String.Empty; }
        }

        public override Range<float> AngleInRad_ForMultiple
        {
            // NaN on both ends signals that no angle range applies.
            get { return new Range<float>(float.NaN, float.NaN); }
        }

        public override IList<Vector3> WorldSpacePositions
        {
            get 
            {
                // Returns one element when the cue has a position and an empty array otherwise,
                // never null.
                var wsp = WorldSpacePosition;
                if (wsp != null)
                {
                    return new [] { wsp.Value };
                }
                return new Vector3[0];
            }
        }
        #endregion
    }
}
