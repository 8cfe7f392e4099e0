// Stand-in for the workbench host: IXTADOR.AM.GUI.Viewers.TreeViewer, a structured viewer over a
// WinForms TreeView. Nodes keep their element in Tag; children are fetched from the content
// provider when a node is first expanded (a placeholder child shows the expander until then).
using System;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.GUI.Viewers
{
    public class TreeViewEx : TreeView
    {
        public TreeViewEx() { HideSelection = false; }
    }

    public class TreeViewer : StructuredViewer
    {
        private static readonly object Placeholder = new object();
        private readonly TreeView tree;
        private bool editAsked;

        public TreeViewer() : this(new TreeViewEx()) { }

        public TreeViewer(TreeView tree)
        {
            this.tree = tree;
            tree.BeforeExpand += (s, e) => Populate(e.Node);
            tree.AfterSelect += (s, e) => FireSelectionChanged();
            tree.NodeMouseDoubleClick += (s, e) => FireOpen();
            tree.MouseDown += (s, e) => { TreeNode node = tree.GetNodeAt(e.Location); if (e.Button == MouseButtons.Right && node != null) tree.SelectedNode = node; };
            tree.BeforeLabelEdit += OnBeforeLabelEdit;
            tree.AfterLabelEdit += OnAfterLabelEdit;
        }

        public override Control Control { get { return tree; } }

        public ITextEditProvider EditProvider { get; set; }

        public override IBaseLabelProvider LabelProvider
        {
            get { return base.LabelProvider; }
            set
            {
                base.LabelProvider = value;
                var images = value as BaseImageListLabelProvider;
                if (images != null)
                    tree.ImageList = images.ImageList;
                if (Input != null)
                    Refresh();
            }
        }

        public override IStructuredSelection Selection
        {
            get
            {
                TreeNode node = tree.SelectedNode;
                return node == null || IsPlaceholder(node) ? StructuredSelection.Empty : new StructuredSelection(node.Tag);
            }
            set
            {
                object element = value == null || value.IsEmpty ? null : value.FirstElement;
                TreeNode node = element == null ? null : Reveal(element);
                if (node == null)
                {
                    if (tree.SelectedNode != null)
                    {
                        tree.SelectedNode = null;
                        FireSelectionChanged();
                    }
                    return;
                }
                if (node.Parent != null)
                    ExpandAncestors(node);
                tree.SelectedNode = node;
            }
        }

        public void EnsureSelectionVisible()
        {
            if (tree.SelectedNode != null)
                tree.SelectedNode.EnsureVisible();
        }

        public override void Refresh() { Refresh(null, true); }

        public override void Refresh(object element) { Refresh(element, true); }

        /// <summary>Reads the element's children again (keeping the nodes of elements still there,
        /// with their expansion and check marks) and, if asked, its label.</summary>
        public void Refresh(object element, bool updateLabels)
        {
            if (element == null || EqualElements(element, Input))
            {
                tree.BeginUpdate();
                try { Sync(tree.Nodes, GetRootElements(), updateLabels, true); }
                finally { tree.EndUpdate(); }
                return;
            }
            TreeNode node = InternalFindItem(null, element);
            if (node == null)
                return;
            if (updateLabels)
                UpdateNode(node);
            RefreshChildren(node, updateLabels, true);
        }

        public override void Update(object element)
        {
            TreeNode node = InternalFindItem(null, element);
            if (node != null)
                UpdateNode(node);
        }

        /// <summary>Shows a child that was added to the model under the parent (or the input).</summary>
        public void Add(object parent, object child)
        {
            if (parent == null || EqualElements(parent, Input))
            {
                Sync(tree.Nodes, GetRootElements(), false, false);
                return;
            }
            TreeNode node = InternalFindItem(null, parent);
            if (node != null)
                RefreshChildren(node, false, false);
        }

        public void SetExpandedElement(object element, bool expanded)
        {
            TreeNode node = expanded ? Reveal(element) : InternalFindItem(null, element);
            if (node == null)
                return;
            if (expanded)
            {
                Populate(node);
                ExpandAncestors(node);
                node.Expand();
            }
            else
                node.Collapse();
        }

        /// <summary>Starts in-place editing of the element's label through the edit provider.</summary>
        public void BeginEdit(object element)
        {
            TreeNode node = Reveal(element);
            ITextEditProvider provider = node == null ? null : EditProviderFor(node.Tag);
            if (provider == null)
                return;
            var args = new TextCancelEventArgs(node.Text);
            provider.OnBeginEdit(node.Tag, args);
            if (args.Cancel)
                return;
            ExpandAncestors(node);
            tree.SelectedNode = node;
            if (args.Text != null)
                node.Text = args.Text;
            if (!tree.IsHandleCreated)
                return;
            editAsked = true;
            tree.LabelEdit = true;
            node.BeginEdit();
        }

        protected void InternalExpandToLevel(TreeNode node, int level)
        {
            if (level == 0)
                return;
            TreeNodeCollection nodes = GetNodes(node);
            if (node != null)
            {
                Populate(node);
                node.Expand();
            }
            if (level > 1)
                foreach (TreeNode child in nodes.Cast<TreeNode>().ToArray())
                    if (!IsPlaceholder(child))
                        InternalExpandToLevel(child, level - 1);
        }

        protected TreeNodeCollection GetNodes(TreeNode node)
        {
            return node == null ? tree.Nodes : node.Nodes;
        }

        /// <summary>Finds among the nodes made so far (from the given node down, or the whole tree)
        /// the node of the element.</summary>
        protected TreeNode InternalFindItem(TreeNode node, object element)
        {
            if (element == null)
                return null;
            if (node != null && !IsPlaceholder(node) && EqualElements(node.Tag, element))
                return node;
            foreach (TreeNode child in GetNodes(node))
            {
                TreeNode found = InternalFindItem(child, element);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static bool IsPlaceholder(TreeNode node) { return node.Tag == Placeholder; }

        private TreeNode CreateNode(object element)
        {
            var node = new TreeNode { Tag = element };
            UpdateNode(node);
            if (ElementHasChildren(element))
                node.Nodes.Add(new TreeNode { Tag = Placeholder });
            return node;
        }

        private void UpdateNode(TreeNode node)
        {
            string text = GetLabel(node.Tag);
            if (node.Text != text)
                node.Text = text;
            int image = GetImageIndex(node.Tag);
            if (image >= 0 && (node.ImageIndex != image || node.SelectedImageIndex != image))
                node.ImageIndex = node.SelectedImageIndex = image;
        }

        private bool IsPopulated(TreeNode node)
        {
            return !(node.Nodes.Count == 1 && IsPlaceholder(node.Nodes[0]));
        }

        private void Populate(TreeNode node)
        {
            if (IsPlaceholder(node) || IsPopulated(node))
                return;
            node.Nodes.Clear();
            foreach (object child in GetChildElements(node.Tag))
                node.Nodes.Add(CreateNode(child));
        }

        private void RefreshChildren(TreeNode node, bool updateLabels, bool recurse)
        {
            if (IsPopulated(node) && (node.Nodes.Count > 0 || node.IsExpanded))
                Sync(node.Nodes, GetChildElements(node.Tag), updateLabels, recurse);
            else
            {
                node.Nodes.Clear();
                if (ElementHasChildren(node.Tag))
                    node.Nodes.Add(new TreeNode { Tag = Placeholder });
            }
        }

        /// <summary>Makes the nodes show exactly the elements, in order, reusing existing nodes.</summary>
        private void Sync(TreeNodeCollection nodes, object[] elements, bool updateLabels, bool recurse)
        {
            for (int i = 0; i < elements.Length; i++)
            {
                TreeNode existing = null;
                for (int j = i; j < nodes.Count; j++)
                    if (!IsPlaceholder(nodes[j]) && EqualElements(nodes[j].Tag, elements[i]))
                    {
                        existing = nodes[j];
                        break;
                    }
                if (existing == null)
                {
                    nodes.Insert(i, CreateNode(elements[i]));
                    continue;
                }
                if (existing.Index != i)
                {
                    bool wasExpanded = existing.IsExpanded;
                    existing.Remove();
                    nodes.Insert(i, existing);
                    if (wasExpanded)
                        existing.Expand();
                }
                if (updateLabels)
                    UpdateNode(existing);
                if (recurse)
                    RefreshChildren(existing, updateLabels, true);
            }
            while (nodes.Count > elements.Length)
                nodes.RemoveAt(nodes.Count - 1);
        }

        /// <summary>The node of the element, making the nodes of its ancestors (found through the
        /// content provider's parents) as needed.</summary>
        private TreeNode Reveal(object element)
        {
            TreeNode node = InternalFindItem(null, element);
            if (node != null || element == null)
                return node;
            var path = new System.Collections.Generic.List<object> { element };
            object parent = GetParentElement(element);
            TreeNode parentNode = null;
            while (parent != null && path.Count < 64 && (parentNode = InternalFindItem(null, parent)) == null)
            {
                path.Add(parent);
                parent = GetParentElement(parent);
            }
            for (int i = path.Count - 1; i >= 0; i--)
            {
                TreeNodeCollection nodes = GetNodes(parentNode);
                if (parentNode != null)
                    Populate(parentNode);
                parentNode = nodes.Cast<TreeNode>().FirstOrDefault(n => !IsPlaceholder(n) && EqualElements(n.Tag, path[i]));
                if (parentNode == null)
                    return null;
            }
            return parentNode;
        }

        private static void ExpandAncestors(TreeNode node)
        {
            for (TreeNode p = node.Parent; p != null; p = p.Parent)
                if (!p.IsExpanded)
                    p.Expand();
        }

        private ITextEditProvider EditProviderFor(object element)
        {
            if (EditProvider != null)
                return EditProvider;
            var adaptable = element as IAdaptable;
            return (adaptable != null ? adaptable.GetAdapter(typeof(ITextEditProvider)) : Platform.AdapterManager.GetAdapter(element, typeof(ITextEditProvider))) as ITextEditProvider;
        }

        private void OnBeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (editAsked)
            {
                editAsked = false;
                return;
            }
            ITextEditProvider provider = IsPlaceholder(e.Node) ? null : EditProviderFor(e.Node.Tag);
            if (provider == null)
            {
                e.CancelEdit = true;
                return;
            }
            var args = new TextCancelEventArgs(e.Node.Text);
            provider.OnBeginEdit(e.Node.Tag, args);
            if (args.Cancel)
                e.CancelEdit = true;
            else if (args.Text != null)
                e.Node.Text = args.Text;
        }

        private void OnAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            tree.LabelEdit = false;
            e.CancelEdit = true;
            ITextEditProvider provider = EditProviderFor(e.Node.Tag);
            if (!string.IsNullOrWhiteSpace(e.Label) && provider != null)
            {
                var args = new TextCancelEventArgs(e.Label);
                provider.OnValidating(e.Node.Tag, args);
                if (!args.Cancel)
                    provider.OnValidated(e.Node.Tag, new TextEventArgs(args.Text));
            }
            UpdateNode(e.Node);
        }
    }
}
