/*
 * Extends TreeViewer with a lookup that finds the tree node showing a given workbench element. It
 * climbs the element's ancestors through their IWorkbenchAdapter, then descends the tree along
 * that chain, expanding each matched node.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Model;

namespace IXTADOR.AM.GUI.Documentation
{
    public class WorkbenchTreeViewer : TreeViewer
    {
        public WorkbenchTreeViewer() :
            base() { }

        public WorkbenchTreeViewer(TreeView tree) : 
            base (tree) { }

        /// <summary>
        /// For a mapping M in file F in folder D under project P, items becomes [M, F, D, P]. The
        /// climb stops at an IProject, or with a trailing null when an element has no adapter or no
        /// parent. The descent then matches P, D, F and M in that order, comparing each with
        /// EqualElements.
        /// </summary>
        public TreeNode FindWorkbenchNode(object element)
        {
            List<object> items = new List<object>();
            items.Add(element);
            
            // Reencontra os elementos ancestrais
            while ((element != null) && (!(element is IProject)))
            {
                IAdaptable adaptable = element as IAdaptable;
                IWorkbenchAdapter workbenchAdapter = adaptable != null ? adaptable.GetAdapter(typeof(IWorkbenchAdapter)) as IWorkbenchAdapter : null;
                element = workbenchAdapter != null ? workbenchAdapter.GetParent(adaptable) : null;
                items.Add(element);
            }

            // Desce na tree navegando junto com a lista de elementos
            TreeNode node = null;
            for (int i = items.Count - 1; i >= 0; i--)
            {
                // The matched parent is expanded one level before its children are searched.
                if (node != null)
                    InternalExpandToLevel(node, 1);
                TreeNode childNode = null;
                foreach (TreeNode tn in GetNodes(node))
                    if (EqualElements(tn.Tag, items[i]))
                    {
                        childNode = tn;
                        break;
                    }
                node = childNode;
                if (node == null)
                    break;
            }
            
            if(node != null)
                return node;

            // When the descent breaks off, every ancestor is expanded from the top down, and the
            // element itself is then searched through InternalFindItem.
            for (int i = items.Count - 1; i >= 1; i--)
                SetExpandedElement(items[i], true);

            return InternalFindItem(null, items[0]);
        }
    }
}
