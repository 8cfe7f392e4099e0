using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Util;


namespace IXTADOR.AM.GUI.Documentation
{

  /// <summary>
  /// Presents the children of a documentation root as a checkable tree for choosing the elements to
  /// export.
  /// </summary>
  public class TreeViewDocumentationFile
  {
    private readonly DocumentationRoot documentationRoot;
    private readonly TreeView treeView;
    private WorkbenchDocumentationFileTreeViewer treeViewer;

    /// <summary>
    /// Both arguments must be non-null, because Init dereferences the tree viewer and the root's
    /// Children.
    /// </summary>
    public TreeViewDocumentationFile(DocumentationRoot inputDocumentationRoot, TreeView treeView)
    {
      documentationRoot = inputDocumentationRoot;
      this.treeView = treeView;
      Init();
    }

    private void Init()
    {
      if (treeView != null) {
        treeViewer = new WorkbenchDocumentationFileTreeViewer(treeView);
      }

      treeViewer.ContentProvider  = new SelectedWorkbenchContentProvider(documentationRoot.Children);
      treeViewer.LabelProvider    = new WorkbenchImageListLabelProvider();
      // The content provider also serves as the viewer input.
      treeViewer.Input            = treeViewer.ContentProvider;
      // Hides template links and any non-documentation objects.
      treeViewer.AddFilter(new ExportOptionsWorkbenchTreeViewerFilter());
    }


    public void SelectAllNodes(bool check, bool expand)
    {     
      IAdaptable adaptable = this.documentationRoot;

      IWorkbenchAdapter adapter = adaptable != null ? adaptable.GetAdapter(typeof(IWorkbenchAdapter)) as IWorkbenchAdapter : null;

      if (adapter == null)
      {
        return;
      }            

      object[] children = adapter.GetChildren(adaptable);
      for (int i = 0, no = children.Length; i < no; i++)
      {
        object element = children[i];

        // Template links are skipped here to match the filter, which keeps them out of the tree.
        if (element is DocumentationLink)
        {
          DocumentationLink documentationLink = element as DocumentationLink;

          if (documentationLink.IsTemplate)
          {
            continue;
          }
        }
        
        SelectAllChildren(element, check, expand, true);
      }    
    }

    /// <summary>
    /// Only the first selected element is used, and its own check state is left unchanged.
    /// </summary>
    public void SelectChildrenOfSelection(bool check, bool expand)
    {
      IStructuredSelection selection = this.treeViewer.Selection as IStructuredSelection;

      if (selection == null)
      {
        return;
      }

      IAdaptable parentAdapter = selection.FirstElement as IAdaptable;

      if (parentAdapter == null)
      {
        return;
      }

      SelectAllChildren(parentAdapter, check, expand, false);
    }

    /// <summary>
    /// Breadth-first over the element's subtree. Every node, the start node included, is expanded
    /// or collapsed. Descendants are checked or unchecked, and the start node only when
    /// includeParent is true.
    /// </summary>
    public void SelectAllChildren(object element, bool check, bool expand, bool includeParent)
    {
      IAdaptable adaptable = element as IAdaptable;

      if (adaptable == null)
      {
        return;
      }
      
      TreeNode root = treeViewer.FindWorkbenchNode(adaptable);

      if (root == null)
      {
        return;
      }

      Queue<TreeNode> queue = new Queue<TreeNode>();
      queue.Enqueue(root);

      bool isParaent = true;
      while (queue.Count > 0)
      {
        TreeNode node = queue.Dequeue();

        treeViewer.SetExpandedElement(node.Tag, expand);

        foreach (TreeNode child in node.Nodes)
        {
          queue.Enqueue(child);          
        }

        // The first dequeued node is always the start node, so the flag excludes only that node.
        if (!includeParent && isParaent)
        {
          isParaent = false;
          continue;
        }

        node.Checked = check;
      }
    }

    /// <summary>
    /// Gets all selected elements of the treeView.
    /// </summary>
    /// <returns>All selected elements of the treeView</returns>
    public DocumentationElement[] GetSelectedElements()
    {
      // Checked nodes are collected in breadth-first order. A checked parent and its checked
      // children are all returned.
      List<DocumentationElement> results = new List<DocumentationElement>();

      Queue<TreeNode> queue = new Queue<TreeNode>();
      foreach (TreeNode node in treeView.Nodes)
      {
        queue.Enqueue(node);
      }

      while (queue.Count > 0)
      {
        TreeNode node = queue.Dequeue();

        if (node.Checked)
        {
          DocumentationElement element = node.Tag as DocumentationElement;

          if (element == null)
          {
            continue;
          }

          results.Add(element);
        }

        foreach (TreeNode child in node.Nodes)
        {
          queue.Enqueue(child);
        }
      }

      return results.ToArray();
    }

    /// <summary>
    /// Sets the given elements as selected elements.
    /// </summary>
    /// <param name="elementsToSelect">Elements to be selected</param>
   public void SetSelectedElements(DocumentationElement[] elementsToSelect)
    {
      // Unchecks and collapses everything first, so afterwards only the given elements are
      // checked. A null array leaves everything unchecked.
      SelectAllNodes(false, false);

      if (elementsToSelect == null)
      {
        return;
      }

      for (int i = 0, no = elementsToSelect.Length; i < no; i++)
      {
        DocumentationElement inputElement = elementsToSelect[i];

        if (inputElement == null)
        {
          continue;
        }

        // Elements that have no node in the tree are ignored.
        TreeNode node = treeViewer.FindWorkbenchNode(inputElement);

        if (node == null)
        {
          continue;
        }

        node.Checked = true;
      }
    }
  }

  /// <summary>
  /// Filters all unchecked elements. Used in export wizard.
  /// </summary>
  public class ExportOptionsWorkbenchTreeViewerFilter : ViewerFilter
  { 
    /// <inheritdoc />
    public override bool Select(Viewer viewer, object parent, object element)
    {
      // Template links are hidden, other documentation elements are shown, and every other object
      // is hidden.
      if (element is DocumentationLink)
      {
        DocumentationLink link = element as DocumentationLink;

        if (link.IsTemplate)
        {
          return false;
        }

        return true;
      }
      else if (element is DocumentationElement)
      {
        return true;
      }
      
      return false;
    }
  } 
    
  /// <summary>
  /// The TreeViewerFile class shows a treeView of DocumentationElements.
  /// </summary>
  public class WorkbenchDocumentationFileTreeViewer : TreeViewer
  {
    /// <summary>
    /// Creates an empty WorkbenchDocumentationFileTreeViewer.
    /// </summary>
    public WorkbenchDocumentationFileTreeViewer() : base() { }

    /// <summary>
    /// Creates a WorkbenchDocumentationFileTreeViewer using the given TreeView.
    /// </summary>
    /// <param name="tree">The TreeView</param>
    public WorkbenchDocumentationFileTreeViewer(TreeView tree)
      : base(tree) { }

    /// <summary>
    /// Finds the TreeNode corresponding to the given element.
    /// Tries to find the associated workbench file of the given element
    /// and tries to expand the tree as far as possible to the file
    /// node and then to the element.
    /// 
    /// The proposed TreeNode for the element if its parent node is found.
    /// </summary>
    /// 
    /// <param name="element">
    /// The element.
    /// </param>
    /// <returns>
    /// The TreeNode, or null if it could not be found.
    /// </returns>
    public TreeNode FindWorkbenchNode(object element)
    {
      // Holds the ancestor chain: index 0 is the element itself and the last entry is its topmost
      // ancestor below the file.
      List<Object> elements = new List<Object>();

      elements.Add(element);

      while (element != null)
      {
        IAdaptable adaptable = element as IAdaptable;

        ITreeAdapter adapter = adaptable != null ? adaptable.GetAdapter(typeof(ITreeAdapter)) as ITreeAdapter : null;

        element = adapter != null ? adapter.GetParent(element) : null;

        // The tree starts below the file, so the walk up stops before an IFile is added.
        if (element is IFile)
        {
          element = null;
        }

        if (element != null)
        {
          elements.Add(element);
        }
      }

      TreeNode node = null;

      // Walk from the root all the way down to the item we want
      for (int i = elements.Count - 1; i >= 0; i--)
      {
        // Each matched node is expanded one level before its children are searched. On the first
        // pass node is null, so the search starts at GetNodes(null).
        if (node != null)
        {
          InternalExpandToLevel(node, 1);
        }

        TreeNode childNode = null;

        // Find the child in the current node
        foreach (TreeNode child in GetNodes(node))
        {

          if (EqualElements(child.Tag, elements[i]))
          {
            childNode = child;
            break;
          }
        }

        node = childNode;

        // A missing ancestor ends the downward walk; the fallback below then runs.
        if (node == null)
        {
          break;
        }
      }

      if (node != null)
      {
        return node;
      }

      // Hmm, we have not found the element. It may not
      // exist in the given tree. To fix this problem,
      // we try to expand the tree as far as possible to
      // the last element that could be found.
      for (int i = (elements.Count - 1); i >= 1; i--)
      {
        // Expands every ancestor of the element, but not the element itself.
        SetExpandedElement(elements[i], true); 
      }

      // And now, we should proposed the TreeNode corresponding
      // to the given file for the next step.
      return InternalFindItem(null, elements[0]);
    }
  }
}
