using System;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// Small shells that a burst throws out and that burst again by themselves. The bursting
    /// charges below give the delays (from the outer burst) and what the subshells throw.
    /// </summary>
    [Serializable]
    [Ld("Subshells")]
    public class SubShells : BaseEffectNode
    {
        public SubShells()
        {
            UIText = L.Loc("Subshells");
        }

        public override bool AcceptsChild(Type childType)
        {
            return childType == typeof(BurstingCharge);
        }

        /// <summary>
        /// New subshells burst one second after the outer burst.
        /// </summary>
        public override void InitNew(MyTreeNode<BaseEffectNode>.TraversalStack s)
        {
            if (Children.Count == 0)
            {
                var charge = new BurstingCharge() { Delay = 1f };
                charge.AddChild(new Stars());
                AddChild(charge);
            }
            base.InitNew(s);
        }

        protected override void GetTags(TagCollection list)
        {
            list.Add("Subshells", "Subshells");
            base.GetTags(list);
        }
    }
}
