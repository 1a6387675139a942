/*
 * Adapts an AutoSequence stepper for export. It represents either one element of the stepper or
 * the whole stepper fired on one channel, chosen by the firesEntireStepper flag. Channel,
 * position, override and start time come from the element. Model, front, interval, angles and end
 * positions come from the parent stepper. NrFireworks is the count passed in for this channel, and
 * it drives the angle and the description text: one firework gives a per-part view, and more give
 * a whole-stepper summary.
 */
using SlimEngine.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using ZalraLix.Effects;
using SlimDX;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.Export
{
    public class StepperPartExportCue : ExportCue
    {
        private readonly ZalraLix.Choreography_Data_Model.ASElement stepperPart;
        private readonly float relativeStartTime;
        private readonly AutoSequence stepper;
        private readonly bool fireEntireStepper;
        /// <summary>
        /// Holds the zero-based partIndex from the constructor, shown as partIndex+1 in labels.
        /// </summary>
        private readonly int fireworkCount;
        /// <summary>
        /// Number of fireworks fired on this part's channel, returned as NrFireworks.
        /// </summary>
        private readonly int totalCountAtThisChannel;

        public StepperPartExportCue(AutoSequence parent, ASElement part, int partIndex, int totalCountAtThisChannel, float timeOffset, bool firesEntireStepper, ChannelAssignmentConverter caconv)
            : base(caconv)
        {
            this.fireEntireStepper = firesEntireStepper;
            this.totalCountAtThisChannel = totalCountAtThisChannel;
            this.fireworkCount = partIndex;
            this.relativeStartTime = timeOffset;
            this.stepperPart = part;
            this.stepper = parent;
        }

        public override float GlobalStartTime
        {
            get 
            {
                // Sums the export offset, the element's offset within the stepper and the
                // stepper's own start; for example, 10 + 0.2 + 5 gives 15.2.
                return this.relativeStartTime + stepperPart.StartTime + ParentCue.StartTime;
            }
        }


        public override ChannelAssignment ChannelAsg
        {
            get { return stepperPart.ChAssignment; }
        }


        public override Cue ParentCue
        {
            get { return stepper; }
        }

        public override string ToString()
        {
            string nameStr;
            // Label sample: Interval 0.05 prints "50.00 ms".
            if (this.fireEntireStepper)
            {
                // Interval is multiplied by 1000 for milliseconds here, as in
                // StepperDescriptionOrEmpty.
                nameStr = L.Loc("Stepper") + " \"" + this.EffectNameWithoutAuthor + "\"" + " [" + this.NrFireworks + " " + L.Loc("effects")
                    + " / " + (stepper.Interval * 1000).ToString("0.00") + " ms]";
            }
            else
            {
                // For example, partIndex 2 in a stepper of Count 8 reads "#3 of 8".
                nameStr = L.Loc("Stepper") + " \"" + EffectNameWithoutAuthor + "\"" 
                    + " " + L.Loc("#{0} of {1}").MyFormat(this.fireworkCount+1, stepper.Count) ;
            }
            Contract.Assert(nameStr != null);
            return nameStr;
        }

        public override int NrFireworks
        {
            get { return this.totalCountAtThisChannel; }
        }

        public override float AngleInRad
        {
            get
            {
                // A single rotation cannot describe several fireworks, so NaN is returned when
                // more than one shares this channel.
                return (this.NrFireworks > 1) ? float.NaN : stepperPart.MortarRotation.AngleZ; // annoying multiple rotations
            }
        }

        public override EffectIdentifier UsedFirework
        {
            get 
            {
                var cwf = ParentCue as ICueWithFirework;
                if (cwf == null) return null;
                return cwf.Model;
            }
        }

        public override Vector3? WorldSpacePosition
        {
            get { return stepperPart.WorldSpacePosition; }
        }

        public override Override Override
        {
            get { return stepperPart.Ovr;}
        }

        public override Front Front
        {
            get
            {
                // Returns the shared front when start and end agree, and the start front when only
                // it is set; a front set only on the end gives null.
                if (stepper.Start.Front == null && stepper.End.Front == null) return null;
                if (stepper.Start.Front == stepper.End.Front) return stepper.Start.Front;
                if (stepper.Start.Front != null) return stepper.Start.Front;
                else return null;
            }
        }

        public override string StepperDescriptionOrEmpty
        {
            get 
            {
                // One firework gives a per-part text, and more give a stepper summary with the
                // interval in ms; for example, 0.05 becomes "50.0 ms".
                if (this.NrFireworks == 1) return "this firework is part " + (this.fireworkCount+1) + " of stepper ";
                return "Stepper with Interval "+(this.stepper.Interval * 1000).ToString("0.0 ms") +" / "+this.NrFireworks+" Fireworks";
            }
        }

        public override Range<float> AngleInRad_ForMultiple
        {
            get
            {
                // Only a whole-stepper export has a start-to-end angle range; a single part gets
                // NaN on both ends.
                if (this.fireEntireStepper)
                {
                    return new Range<float>(this.stepper.Start.Angle, this.stepper.End.Angle);
                }
                else
                {
                    return new Range<float>(float.NaN, float.NaN);
                }
            }
        }


        public override IList<Vector3> WorldSpacePositions
        {
            get
            {
                // Always the stepper's start and end positions, whichever part this is.
                return new[] { stepper.StartPosition, stepper.EndPosition };
            }
        }
    }
}
