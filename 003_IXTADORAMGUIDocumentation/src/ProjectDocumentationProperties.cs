/*
 * Shows the documentation properties dialog for the selected project. The workbench layout becomes
 * its owner when it is a window.
 */
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.Core.Resources.Workspace;

namespace IXTADOR.AM.GUI.Documentation
{
	public class ProjectDocumentationProperties : ObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as StructuredSelection;
			IProject currentproject = (selection != null) ? selection.FirstElement as IProject : null;

			if (currentproject == null)
			{
				return;
			}

			ProjectDocumentationPropertiesDialog dialog = new ProjectDocumentationPropertiesDialog(currentproject);

			dialog.ShowDialog(GUIPlugin.Workbench.WorkbenchLayout as System.Windows.Forms.IWin32Window);
		}
	}
}
