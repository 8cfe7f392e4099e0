/*
 * Shows the documentation properties dialog for the documentation root of the selected file. A
 * closed file is opened through its structured file manager first, because the root is read
 * afterwards. When no root is found, no dialog appears.
 */
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources;

namespace IXTADOR.AM.GUI.Documentation
{
	public class FileDocumentationProperties : ObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as StructuredSelection;
			IFile currentfile = (selection != null) ? selection.FirstElement as IFile : null;

			if (currentfile == null)
			{
				return;
			}

			IStructuredFileManager manager = ResourcesPlugin.StructuredFileTypeManager.GetManager(currentfile);
			if (manager != null && !manager.IsOpen(currentfile))
			{
				// Unlike ExportDoc, no progress monitor is passed when opening the file.
				manager.Open(currentfile, null);
			}

			DocumentationRoot root = DocumentationFileManager.GetRoot(currentfile);

			if (root == null)
			{
				return;
			}

			FileDocumentationPropertiesDialog dialog = new FileDocumentationPropertiesDialog(root);

			// The workbench layout becomes the owner only if it is a window; otherwise the cast
			// gives null.
			dialog.ShowDialog(GUIPlugin.Workbench.WorkbenchLayout as System.Windows.Forms.IWin32Window);
		}
	}
}
