using System;
using SlimDX;
using System.Diagnostics.CodeAnalysis;

namespace ZalraLix.Graphics.Terrain
{
	#region QuadTreeNode
	/// <summary>
	/// represents a node in a quad tree
	/// </summary>
	public class QuadTreeNode<NodeType>
		where NodeType : QuadTreeNode<NodeType>
	{
		/// <summary>
		/// bounding box of the contained data
		/// </summary>
		public BoundingBox BB;

		/// <summary>
		/// children of this node
		/// </summary>
		public readonly NodeType[] Children = new NodeType[4];

		/// <summary>
		/// constructor to instantiate a new node
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public QuadTreeNode(NodeType[] children)
		{
			// A node always has exactly four child slots; individual slots may still be null.
			if (children.Length != 4) throw new ArgumentException("there must be 4 children for each node: " + 4);
			// Replaces the array created by the field initializer, so the caller's array becomes
			// shared with the node.
			this.Children = children;
			// Runs before any derived constructor body, so an override must not rely on derived
			// fields being set yet.
			this.UpdateInfo();
		}

		/// <summary>
		/// does the updating of the bounding box and the error bounds
		/// </summary>
		public virtual void UpdateInfo()
		{
			// The box is the union of the non-null children. With all four null, BB keeps its
			// previous value.
			bool first = true;
			for (int i = 0; i < 4; i++)
			{
				if (this.Children[i] != null)
				{

					if (first)
					{
						this.BB = this.Children[i].BB;
					}
					else
					{
						this.BB = BoundingBox.Merge(this.BB, this.Children[i].BB);
					}
					first = first = false;
				}
			}
		}

	}
	#endregion

	#region QuadTree
	/// <summary>
	/// represents a quad tree
	/// </summary>
	public class QuadTree<NodeType> : QuadTreeNode<NodeType>
		where NodeType : QuadTreeNode<NodeType>
	{
		public QuadTree(NodeType[] children)
			: 
			base(children)
		{
		}
	}
	#endregion
}
