/*
 * Two actions set or clear a project's default control points file through
 * SOXPlugin.Manager.ProjectDefaultControlPoint. Each takes the first selected element and, if it
 * is a file, passes that file's project to SetDefault.
 */
namespace IXTADOR.AM.SOXC.Actions
{
	using System.Windows.Forms;
	using IXTADOR.AM.GUI.Actions;
	using IXTADOR.AM.GUI.Viewers;
	using IXTADOR.AM.Core.Resources;
	using IXTADOR.AM.Core.Resources.Workspace;

	public class SetDefaultControlPointsFileAction : ObjectActionDelegate
	{

		public override void Run(IAction action)
		{
			IStructuredSelection selection = this.Selection as IStructuredSelection;
			// Run does nothing when the selection is null or empty or its first element is not an
			// IFile, and it ignores any further selected elements.
			IFile file = (selection == null || selection.IsEmpty) ? null : selection.FirstElement as IFile;
			if (file != null)
				SOXPlugin.Manager.ProjectDefaultControlPoint.SetDefault(file.Project, file);
		}
		
	}

	public class RemoveDefaultControlPointsFileAction : ObjectActionDelegate
	{

		public override void Run(IAction action)
		{
			IStructuredSelection selection = this.Selection as IStructuredSelection;
			IFile file = (selection == null || selection.IsEmpty) ? null : selection.FirstElement as IFile;
			if (file != null)
				SOXPlugin.Manager.ProjectDefaultControlPoint.SetDefault(file.Project, (IFile)null);
		}
		
	}
}
