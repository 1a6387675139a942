using System;
using System.Collections.Generic;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    /// <summary>
    /// A mine: fired from a mortar on the ground, it throws its stars straight out of the tube
    /// instead of lifting a shell. Its stars go upwards in a cone (MineDistribution).
    /// </summary>
    [Serializable]
    [Ld("Mine")]
    public class Mine : RootEffectNode
    {
        public Mine()
        {
            UIText = L.Loc("Mine");
        }

        public override bool AcceptsChild(Type childType)
        {
            return typeof(Stars).IsAssignableFrom(childType)
                || typeof(WhistleTourbillonEtc).IsAssignableFrom(childType)
                || childType == typeof(Crackling);
        }

        /// <summary>
        /// A new mine throws one set of stars.
        /// </summary>
        public override void InitNew(MyTreeNode<BaseEffectNode>.TraversalStack s)
        {
            if (Children.Count == 0)
                AddChild(new Stars() { Distribution = MineDistribution.Default });
            base.InitNew(s);
        }

        internal override IList<CueEvent> GetCueEvents()
        {
            var events = new List<CueEvent>();
            events.Add(new CueEvent(0, CueEvent.EventTypeEnum.Launch));
            events.AddRange(base.GetCueEvents());
            return events;
        }

        protected override void GetTags(TagCollection list)
        {
            list.Add("Mine", "Mine");
            base.GetTags(list);
        }
    }
}
