using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix
{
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
                    Lerp(a.AngleX, b.AngleX, t),
                    Lerp(a.AngleY, b.AngleY, t),
                    Lerp(a.AngleZ, b.AngleZ, t));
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

        private static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
