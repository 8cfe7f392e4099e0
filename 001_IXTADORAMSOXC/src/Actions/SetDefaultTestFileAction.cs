/*
 * Two actions set or clear a project's default test file through
 * SOXPlugin.Manager.ProjectDefaulTestPoint, using the same selection handling as the control
 * points actions. Only the first selected element counts, and only if it is an IFile.
 */
namespace IXTADOR.AM.SOXC.Actions
{
	using System.Windows.Forms;
	using IXTADOR.AM.GUI.Actions;
	using IXTADOR.AM.GUI.Viewers;
	using IXTADOR.AM.Core.Resources;
	using IXTADOR.AM.Core.Resources.Workspace;

	public class SetDefaultTestFileAction : ObjectActionDelegate
	{
        public override void Run(IAction action)
        {
            IStructuredSelection selection = this.Selection as IStructuredSelection;
            // When the selection is null or empty or its first element is not an IFile, file stays
            // null and SetDefault is not called.
            IFile file = (selection == null || selection.IsEmpty) ? null : selection.FirstElement as IFile;
            if (file != null)
                SOXPlugin.Manager.ProjectDefaulTestPoint.SetDefault(file.Project, file);
        }
    }

	public class RemoveDefaultTestFileAction : ObjectActionDelegate
	{
		public override void Run(IAction action)
        {
            IStructuredSelection selection = this.Selection as IStructuredSelection;
            IFile file = (selection == null || selection.IsEmpty) ? null : selection.FirstElement as IFile;
            // Here the file only picks the project, and SetDefault receives null rather than this
            // file.
            if (file != null)
                SOXPlugin.Manager.ProjectDefaulTestPoint.SetDefault(file.Project, (IFile)null);
        }
    }
}
