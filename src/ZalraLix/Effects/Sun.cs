using System;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// A sun (wheel): drivers on a wheel of Radius metres, mounted HeightAboveGround metres up,
    /// burn BurnDuration seconds and speed the wheel up with BurnEnergy (rad/s²) against the
    /// bearing's damping, as SunPhysicsSimulator computes.
    /// </summary>
    [Serializable]
    [Ld("Sun")]
    public class Sun : RootEffectNode
    {
        private float heightAboveGround;
        private float radius;
        private float burnDuration;
        private float burnEnergy;
        private BurnColor color;

        public Sun()
        {
            heightAboveGround = 2f;
            radius = 0.5f;
            burnDuration = 20f;
            burnEnergy = 2f;
            // New suns start with the tail colour.
            color = BurnColor.Tail;
            UIText = L.Loc("Sun");
        }

        public float HeightAboveGround
        {
            get { return heightAboveGround; }
            // Like radius, burn duration and burn energy, this height clamps negative input to
            // zero.
            set { heightAboveGround = Math.Max(0, value); OnChanged(); }
        }

        public float Radius
        {
            get { return radius; }
            set { radius = Math.Max(0, value); OnChanged(); }
        }

        public float BurnDuration
        {
            get { return burnDuration; }
            set { burnDuration = Math.Max(0, value); OnChanged(); }
        }

        public float BurnEnergy
        {
            get { return burnEnergy; }
            set { burnEnergy = Math.Max(0, value); OnChanged(); }
        }

        public BurnColor Color
        {
            get { return color; }
            set { color = value; OnChanged(); }
        }

        public override bool AcceptsChild(Type childType)
        {
            // A sun takes no child effects.
            return false;
        }

        internal override float GetDuration()
        {
            // The reported duration and lifetime always cover the full burn, even when the base
            // reports less.
            return Math.Max(burnDuration, base.GetDuration());
        }

        internal override float GetTotalLifetime()
        {
            return Math.Max(burnDuration, base.GetTotalLifetime());
        }

        protected override void GetTags(TagCollection list)
        {
            // Every sun gets the same fixed tag, added ahead of the base tags.
            list.Add("Sun", "Sun");
            base.GetTags(list);
        }
    }
}
