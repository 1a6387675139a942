using System;
using System.Collections.Generic;
using SlimDX;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;

namespace ZalraLix
{
    /// <summary>
    /// A battery: Count shots of one effect fired from the position of the start marker, fanned
    /// from the start angle to the end angle over FireDuration.
    /// </summary>
    [Serializable]
    public class Battery : AutoSequence
    {
        public Battery()
        {
        }

        public Battery(IEffectLibrary library, EffectIdentifier effect, Override ovr)
            : base(library, effect, ovr)
        {
        }

        public override string GenericName
        {
            get { return L.Loc("Battery"); }
        }

        protected override void RecreateInternal()
        {
            if (!AutoSequenceParts.CanCreate(this))
            {
                return;
            }
            Vector3 origin = StartPosition;
            List<ASElement> parts = AutoSequenceParts.Create(this, delegate(float t)
            {
                return origin;
            });
            for (int i = 0; i < parts.Count; i++)
            {
                parts[i].StartTime = parts.Count > 1 ? i / (float)(parts.Count - 1) * FireDuration : 0f;
            }
            AutoSequenceParts.Replace(this, parts);
            InternalRecreate(false);
        }
    }
}
