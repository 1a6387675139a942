using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix.Effects;
using ZalraLix.UI.Effect_Editing;

namespace ZalraLix.UI
{
    /// <summary>
    /// Edits the node tree of an effect: the tree on the left, the editor of the selected node on
    /// the right, the 3D preview in the middle. Nodes are added below the selected node (only the
    /// types it accepts are offered) and removed with their children.
    /// </summary>
    public class EffectEditor : UserControl
    {
        /// <summary>
        /// The node types that can be added in the editor.
        /// </summary>
        private static readonly Type[] NodeTypes =
        {
            typeof(Shell), typeof(Cake), typeof(Sun), typeof(Bengal), typeof(Mine),
            typeof(BurstingCharge), typeof(SubShells), typeof(Stars), typeof(Crossette),
            typeof(StarTails), typeof(Tail), typeof(Crackling), typeof(Eruption), typeof(Farfalle),
        };

        private readonly TreeView tree;
        private readonly Panel nodeEditorPanel;
        private readonly RenderingControl renderView;
        private readonly Button addButton;
        private readonly Button removeButton;
        private readonly ContextMenuStrip addMenu;

        private FireworkEffect effect;
        private bool readOnly;
        private EffectSelector effectSelector;
        private FireworkEffectLibrary library;

        public EffectEditor()
        {
            tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            tree.AfterSelect += (sender, e) => ShowNodeEditor(SelectedNode);

            addMenu = new ContextMenuStrip();
            addButton = new Button { Text = L.Loc("Add"), Dock = DockStyle.Left };
            addButton.Click += (sender, e) => ShowAddMenu();
            removeButton = new Button { Text = L.Loc("Remove"), Dock = DockStyle.Right };
            removeButton.Click += (sender, e) => RemoveSelectedNode();

            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(addButton);
            buttons.Controls.Add(removeButton);

            var treePanel = new Panel { Dock = DockStyle.Left, Width = 220 };
            treePanel.Controls.Add(tree);
            treePanel.Controls.Add(buttons);

            nodeEditorPanel = new Panel { Dock = DockStyle.Right, Width = 320, AutoScroll = true };
            renderView = new RenderingControl { Dock = DockStyle.Fill };

            Controls.Add(renderView);
            Controls.Add(nodeEditorPanel);
            Controls.Add(treePanel);
        }

        /// <summary>
        /// The effect being edited.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FireworkEffect Effect
        {
            get { return effect; }
        }

        /// <summary>
        /// The control the preview is drawn into.
        /// </summary>
        public RenderingControl RenderView
        {
            get { return renderView; }
        }

        /// <summary>
        /// The cue markers the preview shows: none, the effect is fired from the origin.
        /// </summary>
        public Cue3DCollection GetCue3DElements()
        {
            return new Cue3DCollection();
        }

        /// <summary>
        /// Starts editing the effect. The cake editor picks effects with effectSelector from
        /// library.
        /// </summary>
        internal void SetEffect(FireworkEffect effect, bool readOnly, EffectSelector effectSelector, FireworkEffectLibrary library)
        {
            this.effect = effect;
            this.readOnly = readOnly;
            this.effectSelector = effectSelector;
            this.library = library;
            addButton.Enabled = removeButton.Enabled = !readOnly;
            RebuildTree(effect != null ? effect.GetFirstChild() : null);
        }

        private BaseEffectNode SelectedNode
        {
            get { return tree.SelectedNode != null ? tree.SelectedNode.Tag as BaseEffectNode : null; }
        }

        /// <summary>
        /// Rebuilds the tree from the effect and selects the given node.
        /// </summary>
        private void RebuildTree(BaseEffectNode select)
        {
            tree.BeginUpdate();
            tree.Nodes.Clear();
            TreeNode selected = null;
            if (effect != null)
            {
                TreeNode root = CreateTreeNode(effect);
                root.Text = effect.Name;
                tree.Nodes.Add(root);
                tree.ExpandAll();
                selected = Find(root, select) ?? root;
            }
            tree.EndUpdate();
            // Selected after the update, so that a node editor that fails to open leaves the tree
            // drawn.
            tree.SelectedNode = selected;
            ShowNodeEditor(SelectedNode);
        }

        private static TreeNode CreateTreeNode(BaseEffectNode node)
        {
            var treeNode = new TreeNode(node.ToString()) { Tag = node };
            foreach (BaseEffectNode child in node.Children)
                treeNode.Nodes.Add(CreateTreeNode(child));
            return treeNode;
        }

        private static TreeNode Find(TreeNode treeNode, BaseEffectNode node)
        {
            if (node == null)
                return null;
            if (treeNode.Tag == node)
                return treeNode;
            foreach (TreeNode child in treeNode.Nodes)
            {
                TreeNode found = Find(child, node);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Shows the editor that belongs to the node's type; other nodes get the generic property
        /// editor. A read-only effect is shown but cannot be changed.
        /// </summary>
        private void ShowNodeEditor(BaseEffectNode node)
        {
            foreach (Control c in nodeEditorPanel.Controls)
                c.Dispose();
            nodeEditorPanel.Controls.Clear();
            if (node == null || node is FireworkEffect)
                return;

            Control editor;
            if (node is Shell)
                editor = new ShellNodeEditor((Shell)node);
            else if (node is Stars)
                editor = new StarNodeEditor((Stars)node);
            else if (node is Tail)
                editor = new TailNodeEditor((Tail)node);
            else if (node is Sun)
                editor = new SunEditor((Sun)node);
            else if (node is Bengal)
                editor = new BengalEditor((Bengal)node);
            else if (node is WhistleTourbillonEtc)
                editor = new WhistleEditor((WhistleTourbillonEtc)node);
            else if (node is Cake)
                editor = new CakeEditor((Cake)node, effectSelector, library);
            else
                editor = new AnythingEditor(node, string.Empty, true, null);

            editor.Dock = DockStyle.Top;
            editor.Enabled = !readOnly;
            nodeEditorPanel.Controls.Add(editor);
        }

        private void ShowAddMenu()
        {
            BaseEffectNode parent = SelectedNode;
            if (parent == null)
                return;
            addMenu.Items.Clear();
            foreach (Type type in NodeTypes)
            {
                if (!parent.AcceptsChild(type))
                    continue;
                Type nodeType = type;
                addMenu.Items.Add(GetDisplayName(nodeType), null, (sender, e) => AddNode(parent, nodeType));
            }
            if (addMenu.Items.Count > 0)
                addMenu.Show(addButton, new Point(0, addButton.Height));
        }

        /// <summary>
        /// The localised name an Ld attribute gives the type, else the type's name.
        /// </summary>
        private static string GetDisplayName(Type type)
        {
            foreach (object attribute in type.GetCustomAttributes(typeof(DescriptionAttribute), false))
                return ((DescriptionAttribute)attribute).Description;
            return type.Name;
        }

        private void AddNode(BaseEffectNode parent, Type type)
        {
            var node = (BaseEffectNode)Activator.CreateInstance(type);
            effect.InitializeNode(parent, node);
            parent.AddChild(node);
            RebuildTree(node);
        }

        private void RemoveSelectedNode()
        {
            BaseEffectNode node = SelectedNode;
            if (node == null || node.Parent == null)
                return;
            if (node.Parent == effect && !effect.CanRemove(node))
                return;
            BaseEffectNode parent = node.Parent;
            parent.RemoveChild(node);
            RebuildTree(parent);
        }
    }
}
