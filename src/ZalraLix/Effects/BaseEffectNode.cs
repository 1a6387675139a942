using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZalraLix.Effects
{
    /// <summary>
    /// A node of an effect tree, as saved in an effect file.
    /// </summary>
    public interface IEffectNode : IMyTreeNode
    {
    }

    /// <summary>
    /// Base of all nodes of an effect tree (shells, bursting charges, stars, tails ...). The tree is
    /// saved with the XmlSerializer; the node types it may meet below a node are listed here.
    /// Times are in seconds from the moment the node starts, e.g. a bursting charge with a delay
    /// of 3 s explodes 3 s after its shell was launched.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Shell))]
    [XmlInclude(typeof(Mine))]
    [XmlInclude(typeof(Cake))]
    [XmlInclude(typeof(Sun))]
    [XmlInclude(typeof(Bengal))]
    [XmlInclude(typeof(BurstingCharge))]
    [XmlInclude(typeof(SubShells))]
    [XmlInclude(typeof(Stars))]
    [XmlInclude(typeof(Crossette))]
    [XmlInclude(typeof(StarTails))]
    [XmlInclude(typeof(Tail))]
    [XmlInclude(typeof(Crackling))]
    [XmlInclude(typeof(Eruption))]
    [XmlInclude(typeof(Farfalle))]
    public abstract class BaseEffectNode : MyTreeNode<BaseEffectNode>, IEffectNode, IMySerializable
    {
        /// <summary>
        /// Sets up a node that was just created in the editor. s is the path from the effect down
        /// to the node that will be the new node's parent.
        /// </summary>
        public virtual void InitNew(MyTreeNode<BaseEffectNode>.TraversalStack s)
        {
        }

        /// <summary>
        /// Refreshes UIText from the node's values. Nodes whose text depends on values override it.
        /// </summary>
        protected virtual void UpdateUIText()
        {
        }

        /// <summary>
        /// Recomputes values that derive from others (a shell's mass from its size ...), for this
        /// node and all below it.
        /// </summary>
        public virtual void UpdateParameters()
        {
            foreach (BaseEffectNode child in Children)
                child.UpdateParameters();
        }

        /// <summary>
        /// Adds the tags that describe this node and the nodes below it.
        /// </summary>
        protected virtual void GetTags(TagCollection list)
        {
            foreach (BaseEffectNode child in Children)
                child.GetTags(list);
        }

        /// <summary>
        /// How long the node is visible, from its start: the longest of its children.
        /// </summary>
        internal virtual float GetDuration()
        {
            float duration = 0;
            foreach (BaseEffectNode child in Children)
                duration = Math.Max(duration, child.GetDuration());
            return duration;
        }

        /// <summary>
        /// How long the node and everything below it lives, from its start.
        /// </summary>
        internal virtual float GetTotalLifetime()
        {
            float lifetime = 0;
            foreach (BaseEffectNode child in Children)
                lifetime = Math.Max(lifetime, child.GetTotalLifetime());
            return lifetime;
        }

        /// <summary>
        /// The longest lifetime of a single particle of this node or below it.
        /// </summary>
        internal virtual float GetMaxLifetime()
        {
            float lifetime = 0;
            foreach (BaseEffectNode child in Children)
                lifetime = Math.Max(lifetime, child.GetMaxLifetime());
            return lifetime;
        }

        /// <summary>
        /// The launches and explosions of this node and below it, in seconds from its start.
        /// </summary>
        internal virtual IList<CueEvent> GetCueEvents()
        {
            var events = new List<CueEvent>();
            foreach (BaseEffectNode child in Children)
                events.AddRange(child.GetCueEvents());
            return events;
        }

        /// <summary>
        /// Lets every node that fires draw its dimensions (height, burst size) with the label.
        /// </summary>
        internal virtual void ApplyToSequencedChildren(FireworkLabel label)
        {
            foreach (BaseEffectNode child in Children)
                child.ApplyToSequencedChildren(label);
        }

        /// <summary>
        /// Draws the dimension labels of the tree.
        /// </summary>
        internal void DrawLabels(FireworkLabel label)
        {
            ApplyToSequencedChildren(label);
        }

        /// <summary>
        /// Called after the tree was read or cloned: refreshes UIText from the values read, for
        /// the whole tree.
        /// </summary>
        public virtual void OnDeserialized(DeserializationArgs args)
        {
            UpdateUIText();
            foreach (BaseEffectNode child in Children)
                child.OnDeserialized(args);
        }

        /// <summary>
        /// Called before the tree is written, for the whole tree.
        /// </summary>
        public virtual void BeforeSerialized(SerializationArgs args)
        {
            foreach (BaseEffectNode child in Children)
                child.BeforeSerialized(args);
        }

        public override string ToString()
        {
            return UIText;
        }
    }

    /// <summary>
    /// A node that can be the root of an effect, or one shot of a cake.
    /// </summary>
    [Serializable]
    public abstract class RootEffectNode : BaseEffectNode, IEffectRoot
    {
        private int id;
        private string userDefinedName;
        private bool allowRenaming;

        /// <summary>
        /// Numbers the shots of a cake when it is saved, so its sequence can refer to them.
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The name the user gave this shot; null or empty when none.
        /// </summary>
        public string UserDefinedName
        {
            get { return userDefinedName; }
            set { userDefinedName = value; }
        }

        /// <summary>
        /// Whether the user may name this node (the shots of a cake). Set by the owner, not saved.
        /// </summary>
        [XmlIgnore]
        public bool AllowRenaming
        {
            get { return allowRenaming; }
            set { allowRenaming = value; }
        }

        /// <summary>
        /// A named shot shows its name.
        /// </summary>
        public override string ToString()
        {
            if (AllowRenaming && !string.IsNullOrEmpty(UserDefinedName))
                return UserDefinedName;
            return base.ToString();
        }
    }
}
