/*
 * Hides the children of a file whose structured type cannot use XPath. Elements whose parent is
 * not an IFile always pass.
 */
using System.Windows.Forms;

using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.GUI.Documentation
{
    public class WorkbenchTreeViewerFilter : ViewerFilter
    {
        public override bool Select(Viewer viewer, object parent, object element)
        {
            return !(parent is IFile) || StructuredFileTypeManager.Instance.CanUseXPath((IFile)parent);
        }
    }
}
