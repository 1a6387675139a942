/*
 * Represents a firework cue whose height and below-ground flag are fixed when it is built. Users
 * cannot edit it, it is bound to no front, and its position, angle and time are left out of
 * serialization. The internal constructor supplies both values; the parameterless one leaves the
 * flag false and the height 0.
 */
using ZalraLix.Effects;

namespace ZalraLix.Choreography_Data_Model
{
    public class ASElement : BaseFireworkCue
    {
        private readonly bool belowGround;
        private readonly float height;

        internal ASElement(
            EffectIdentifier effectIdentifier,
            Override @override,
            IEffectLibrary library,
            bool ascendingSkyParameter_BelowGround,
            float ascendingSkyparameter_height)
            : base(effectIdentifier, @override, library)
        {
            belowGround = ascendingSkyParameter_BelowGround;
            height = ascendingSkyparameter_height;

            // Both constructors end in Init, so FrontID is -1 however the object is created.
            Init();
        }

        public ASElement()
        {
            Init();
        }

        public override bool CanUserEdit
        {
            get
            {
                return false;
            }
        }

        protected override bool ShouldSerializePositionAngleTime()
        {
            return false;
        }

        public override Front Front
        {
            // Reads always yield null and writes are dropped, so no front can be attached to this
            // cue.
            get { return null; }
            set { }
        }

        public override SlimDX.Vector3 TransformedPosition
        {
            get { 
                return base.TransformedPosition;
            }
        }

        /// <summary>
        /// The same below-ground flag drives both this and AddEnvironmentHeightInGUI, so firing and
        /// display treat the environment height alike.
        /// </summary>
        public override bool AddEnvironmentHeightForFiring
        {
            get { return belowGround; }
        }

        public override bool AddEnvironmentHeightInGUI
        {
            get { return belowGround; }
        }

        public override float UserDefinedHeight
        {
            get { return height; }
        }

        private void Init()
        {
            FrontID = -1;
        }
    }
}
