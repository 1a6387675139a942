using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;

namespace ZalraLix
{
    /// <summary>
    /// A sequence of Count shots of one effect placed evenly from the start marker to the end
    /// marker, with the mortar angle turning from the start angle to the end angle. Type decides
    /// the order in which the shots fire over FireDuration.
    /// </summary>
    [Serializable]
    public class Stepper : AutoSequence
    {
        public enum TypeEnum
        {
            Linear = 0,
            FromCenter = 1,
            ToCenter = 2,
        }

        private TypeEnum type;

        public Stepper()
        {
        }

        public Stepper(IEffectLibrary library, EffectIdentifier effect, Override ovr)
            : base(library, effect, ovr)
        {
        }

        public TypeEnum Type
        {
            get { return type; }
            set
            {
                type = value;
                OnRecreate();
            }
        }

        public override string GenericName
        {
            get { return Localizer.Loc("Stepper"); }
        }

        protected override void RecreateInternal()
        {
            if (!AutoSequenceParts.CanCreate(this))
            {
                return;
            }
            Vector3 from = StartPosition;
            Vector3 to = EndPosition;
            List<ASElement> parts = AutoSequenceParts.Create(this, delegate(float t)
            {
                return Vector3.Lerp(from, to, t);
            });
            for (int i = 0; i < parts.Count; i++)
            {
                float t = parts.Count > 1 ? i / (float)(parts.Count - 1) : 0f;
                // Linear fires from start to end; FromCenter fires the middle first and both ends
                // last, ToCenter the other way round.
                switch (Type)
                {
                    case TypeEnum.FromCenter:
                        t = Math.Abs(2f * t - 1f);
                        break;
                    case TypeEnum.ToCenter:
                        t = 1f - Math.Abs(2f * t - 1f);
                        break;
                }
                parts[i].StartTime = t * FireDuration;
            }
            AutoSequenceParts.Replace(this, parts);
            InternalRecreate(false);
        }
    }

    /// <summary>
    /// Builds the shots of an auto sequence. Shot i of n sits at fraction i / (n - 1) between
    /// the markers, takes the interpolated mortar angle and keeps the channel assignment of the
    /// shot it replaces.
    /// </summary>
    internal static class AutoSequenceParts
    {
        internal static bool CanCreate(AutoSequence sequence)
        {
            return sequence.creator != null && sequence.GetEffectLibrary() != null && sequence.Start != null && sequence.End != null;
        }

        internal static List<ASElement> Create(AutoSequence sequence, Func<float, Vector3> positionAt)
        {
            List<ASElement> parts = new List<ASElement>(sequence.Count);
            MortarRotation3 a = sequence.Start.MortarRotation;
            MortarRotation3 b = sequence.End.MortarRotation;
            bool belowGround = sequence.ShouldAddEnvironmentHeight();
            for (int i = 0; i < sequence.Count; i++)
            {
                float t = sequence.Count > 1 ? i / (float)(sequence.Count - 1) : 0f;
                ASElement part = new ASElement(sequence.creator, sequence.creatorOverride, sequence.GetEffectLibrary(), belowGround, sequence.GetHeightAtTime(t));
                part.DelayUpdate = true;
                part.Position = positionAt(t);
                part.MortarRotation = new MortarRotation3(
                    MyMathLerp(a.AngleX, b.AngleX, t),
                    MyMathLerp(a.AngleY, b.AngleY, t),
                    MyMathLerp(a.AngleZ, b.AngleZ, t));
                if (i < sequence.Items.Count)
                {
                    part.ChAssignment = sequence.Items[i].ChAssignment;
                }
                parts.Add(part);
            }
            return parts;
        }

        /// <summary>
        /// Swaps the old shots for the new ones.
        /// </summary>
        internal static void Replace(AutoSequence sequence, IList<ASElement> parts)
        {
            foreach (Cue old in sequence.Items.ToList())
            {
                sequence.Remove(old);
            }
            foreach (ASElement part in parts)
            {
                part.DelayUpdate = false;
                part.ViewState.SelectAfterAdding = false;
                sequence.Add(part);
            }
        }

        private static float MyMathLerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
