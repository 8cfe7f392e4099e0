// Stand-in for the third-party TreeListView control (a ListView whose rows form a tree, declared in
// System.Windows.Forms): a Details-view ListView that shows the expanded part of a tree of
// TreeListViewItems, indented by level. Double-click or Right/Left expands and collapses an item.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Forms
{
    /// <summary>
    /// Keeps the tree in TreeListViewItemCollections, where each item holds its children and a link
    /// to the collection it sits in. Every add, remove, clear, expand-state, comparer or sort-order
    /// change calls Rebuild on the owning view. Rebuild empties the base ListView and refills it
    /// depth-first: it sorts each level with the comparer, descends only into expanded items, and
    /// sets IndentCount to the depth. The rebuilding flag holds back SelectedIndexChanged during
    /// the refill, and the event is raised once afterwards if the selected rows differ. An item
    /// finds its view through its parents up to the root collection, so changes inside a detached
    /// subtree rebuild nothing.
    /// </summary>
    public class TreeListView : ListView
    {
        private TreeListViewItemCollection.TreeListViewItemCollectionComparer comparer = new TreeListViewItemCollection.TreeListViewItemCollectionComparer();
        private bool rebuilding;

        public TreeListView()
        {
            View = View.Details;
            FullRowSelect = true;
            Items = new TreeListViewItemCollection(this, null);
        }

        public new TreeListViewItemCollection Items { get; }

        public new IList<TreeListViewItem> SelectedItems { get { return base.SelectedItems.Cast<TreeListViewItem>().ToList(); } }

        public TreeListViewItemCollection.TreeListViewItemCollectionComparer Comparer
        {
            get { return comparer; }
            set { comparer = value ?? new TreeListViewItemCollection.TreeListViewItemCollectionComparer(); Rebuild(); }
        }

        // Sorting goes through the comparer, level by level, so the base ListView never reorders the rows itself.
        public new SortOrder Sorting
        {
            get { return comparer.SortOrder; }
            set { comparer.SortOrder = value; Rebuild(); }
        }

        // Lays the visible items out again; one SelectedIndexChanged is raised if the selection changed.
        internal void Rebuild()
        {
            List<ListViewItem> selected = base.SelectedItems.Cast<ListViewItem>().ToList();
            rebuilding = true;
            try
            {
                BeginUpdate();
                base.Items.Clear();
                base.Items.AddRange(Visible(Items, 0).ToArray());
                foreach (ListViewItem item in selected) if (item.ListView == this) item.Selected = true;
                EndUpdate();
            }
            finally { rebuilding = false; }
            if (!selected.SequenceEqual(base.SelectedItems.Cast<ListViewItem>())) OnSelectedIndexChanged(EventArgs.Empty);
        }

        private IEnumerable<ListViewItem> Visible(TreeListViewItemCollection items, int level)
        {
            foreach (TreeListViewItem item in comparer.Sort(items.List))
            {
                item.IndentCount = level;
                yield return item;
                if (item.IsExpanded)
                    foreach (ListViewItem child in Visible(item.Items, level + 1)) yield return child;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!rebuilding) base.OnSelectedIndexChanged(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (HitTest(e.Location).Item is TreeListViewItem item && item.Items.List.Count > 0) item.SetExpanded(!item.IsExpanded);
            base.OnMouseDoubleClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (FocusedItem is TreeListViewItem item && (e.KeyCode == Keys.Right || e.KeyCode == Keys.Left))
            {
                item.SetExpanded(e.KeyCode == Keys.Right);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }

    public class TreeListViewItem : ListViewItem
    {
        internal TreeListViewItemCollection Container;
        internal bool IsExpanded;

        public TreeListViewItem(string text, int imageIndex) : base(text, imageIndex)
        {
            Items = new TreeListViewItemCollection(null, this);
        }

        public TreeListViewItemCollection Items { get; }
        public TreeListViewItem Parent { get; internal set; }
        internal TreeListView OwnerView { get { return Container?.View; } }

        public void Expand() { SetExpanded(true); }

        internal void SetExpanded(bool expanded)
        {
            if (IsExpanded == expanded) return;
            IsExpanded = expanded;
            OwnerView?.Rebuild();
        }
    }

    public class TreeListViewItemCollection : IEnumerable<TreeListViewItem>
    {
        internal readonly List<TreeListViewItem> List = new List<TreeListViewItem>();
        private readonly TreeListView view;
        private readonly TreeListViewItem parent;

        internal TreeListViewItemCollection(TreeListView view, TreeListViewItem parent) { this.view = view; this.parent = parent; }
        internal TreeListView View { get { return view ?? parent?.OwnerView; } }

        public TreeListViewItem Add(string text, int imageIndex)
        {
            var item = new TreeListViewItem(text, imageIndex);
            Add(item);
            return item;
        }

        public void Add(TreeListViewItem item)
        {
            item.Container?.Remove(item);
            item.Container = this;
            item.Parent = parent;
            List.Add(item);
            View?.Rebuild();
        }

        public void Remove(TreeListViewItem item)
        {
            if (!List.Remove(item)) return;
            item.Container = null;
            item.Parent = null;
            View?.Rebuild();
        }

        public void Clear()
        {
            foreach (TreeListViewItem item in List) { item.Container = null; item.Parent = null; }
            List.Clear();
            View?.Rebuild();
        }

        public IEnumerator<TreeListViewItem> GetEnumerator() { return List.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        // Orders the items of one level by the text of column Column (0 is the item's own text).
        public class TreeListViewItemCollectionComparer : IComparer<TreeListViewItem>
        {
            public int Column { get; set; }
            public SortOrder SortOrder { get; set; }

            public int Compare(TreeListViewItem x, TreeListViewItem y)
            {
                int result = string.Compare(Text(x), Text(y), StringComparison.CurrentCultureIgnoreCase);
                return SortOrder == SortOrder.Descending ? -result : result;
            }

            private string Text(TreeListViewItem item) { return Column < item.SubItems.Count ? item.SubItems[Column].Text : ""; }

            internal IEnumerable<TreeListViewItem> Sort(List<TreeListViewItem> items)
            {
                return SortOrder == SortOrder.None ? items : items.OrderBy(i => i, this).ToList();
            }
        }
    }
}
