using System;
using System.Collections.Generic;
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
            get { return L.Loc("Stepper"); }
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
}
