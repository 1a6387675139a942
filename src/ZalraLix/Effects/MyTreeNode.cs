using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ZalraLix.Effects
{
    /// <summary>
    /// A node of a tree whose nodes all derive from T. Children keeps the parent link of each
    /// child up to date, whether a child goes in through AddChild or straight into the list (as the
    /// XmlSerializer does); only AddChild and RemoveChild check the tree rules and raise the change
    /// events. Parent is not serialized.
    /// </summary>
    [Serializable]
    public abstract class MyTreeNode<T> : IMyTreeNode where T : MyTreeNode<T>
    {
        private readonly ChildList children;

        [NonSerialized]
        private T parent;

        private string uiText = string.Empty;

        protected MyTreeNode()
        {
            children = new ChildList();
            children.Owner = (T)this;
        }

        /// <summary>
        /// Raised after a child was added to this node.
        /// </summary>
        public event Action<T> DirectChildAdded;

        /// <summary>
        /// Raised after a child was removed from this node.
        /// </summary>
        public event Action<ModifiedParams> DirectChildRemoved;

        /// <summary>
        /// Raised when this node or its list of children changed.
        /// </summary>
        public event Action<MyTreeNode<T>> Changed;

        public ChildList Children
        {
            get { return children; }
        }

        [XmlIgnore]
        public T Parent
        {
            get { return parent; }
        }

        [XmlIgnore]
        public string UIText
        {
            get { return uiText; }
            set { uiText = value; }
        }

        /// <summary>
        /// Whether a child of the given type may be added. The base accepts none.
        /// </summary>
        public virtual bool AcceptsChild(Type childType)
        {
            return false;
        }

        public bool AcceptsChild(T node)
        {
            return node != null && AcceptsChild(node.GetType());
        }

        /// <summary>
        /// Adds a child that this node accepts, and returns it.
        /// </summary>
        public virtual T AddChild(T node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (!AcceptsChild(node.GetType()))
                throw new ArgumentException(node.GetType().Name + " cannot be a child of " + GetType().Name);
            children.Add(node);
            OnChildAdded(node);
            return node;
        }

        /// <summary>
        /// Removes the child; returns false when it is not a child of this node.
        /// </summary>
        public bool RemoveChild(T node)
        {
            if (!children.Remove(node))
                return false;
            OnChildRemoved(node);
            return true;
        }

        protected virtual void OnChildAdded(T child)
        {
            var handler = DirectChildAdded;
            if (handler != null) handler(child);
            OnChanged();
        }

        protected virtual void OnChildRemoved(T child)
        {
            var handler = DirectChildRemoved;
            if (handler != null) handler(new ModifiedParams((T)this, child));
            OnChanged();
        }

        /// <summary>
        /// Raises Changed for this node.
        /// </summary>
        protected void OnChanged()
        {
            var handler = Changed;
            if (handler != null) handler(this);
        }

        /// <summary>
        /// The direct children that are of type TChild, in order.
        /// </summary>
        public IList<TChild> GetChildrenByType<TChild>()
        {
            var result = new List<TChild>();
            foreach (T child in children)
            {
                if (child is TChild)
                    result.Add((TChild)(object)child);
            }
            return result;
        }

        /// <summary>
        /// All nodes below this one that are of type TChild, depth first, parents before their
        /// children.
        /// </summary>
        public IList<TChild> GetDescendantsByType<TChild>()
        {
            var result = new List<TChild>();
            CollectDescendants(result);
            return result;
        }

        private void CollectDescendants<TChild>(List<TChild> result)
        {
            foreach (T child in children)
            {
                if (child is TChild)
                    result.Add((TChild)(object)child);
                child.CollectDescendants(result);
            }
        }

        /// <summary>
        /// The children of a node. Adding and removing set the parent link of the child.
        /// </summary>
        [Serializable]
        public sealed class ChildList : Collection<T>
        {
            [NonSerialized]
            private T owner;

            internal T Owner
            {
                get { return owner; }
                set { owner = value; }
            }

            protected override void InsertItem(int index, T item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");
                base.InsertItem(index, item);
                item.parent = owner;
            }

            protected override void SetItem(int index, T item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");
                T old = this[index];
                base.SetItem(index, item);
                old.parent = null;
                item.parent = owner;
            }

            protected override void RemoveItem(int index)
            {
                T old = this[index];
                base.RemoveItem(index);
                old.parent = null;
            }

            protected override void ClearItems()
            {
                var old = new List<T>(this);
                base.ClearItems();
                foreach (T child in old)
                    child.parent = null;
            }
        }

        /// <summary>
        /// What changed in a tree: the node whose children changed and the child concerned.
        /// </summary>
        public sealed class ModifiedParams
        {
            public readonly T Parent;
            public readonly T Child;

            public ModifiedParams(T parent, T child)
            {
                Parent = parent;
                Child = child;
            }
        }

        /// <summary>
        /// A path of nodes from a root down to a node; Peek gives the lowest one.
        /// </summary>
        public sealed class TraversalStack : Stack<T>
        {
            /// <summary>
            /// The nodes from root down to node, both included; empty when node is not in the tree
            /// of root.
            /// </summary>
            public static TraversalStack GetAllAncestors(T root, T node)
            {
                var path = new List<T>();
                var result = new TraversalStack();
                if (root != null && node != null && FindPath(root, node, path))
                {
                    foreach (T item in path)
                        result.Push(item);
                }
                return result;
            }

            private static bool FindPath(T current, T node, List<T> path)
            {
                path.Add(current);
                if (current == node)
                    return true;
                foreach (T child in current.Children)
                {
                    if (FindPath(child, node, path))
                        return true;
                }
                path.RemoveAt(path.Count - 1);
                return false;
            }

            /// <summary>
            /// Whether any node of the path is of type TNode.
            /// </summary>
            public bool ContainsType<TNode>()
            {
                foreach (T item in this)
                {
                    if (item is TNode)
                        return true;
                }
                return false;
            }
        }
    }
}
