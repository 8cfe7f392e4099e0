/*
 * One action makes the first selected file its project's default ratings file by calling
 * SOXPlugin.Manager.ProjectDefaultRatings.SetDefault.
 */
namespace IXTADOR.AM.SOXC.Actions
{
	using System.Windows.Forms;
	using IXTADOR.AM.GUI.Actions;
	using IXTADOR.AM.GUI.Viewers;
	using IXTADOR.AM.Core.Resources;
	using IXTADOR.AM.Core.Resources.Workspace;

	public class SetDefaultRatingFileAction : ObjectActionDelegate
	{
        public override void Run(IAction action)
        {

            IStructuredSelection selection = this.Selection as IStructuredSelection;
            // A null or empty selection, or a first element that is not an IFile, leaves file
            // null, so nothing is set.
            IFile file = (selection == null || selection.IsEmpty) ? null : selection.FirstElement as IFile;
            if (file != null)
                SOXPlugin.Manager.ProjectDefaultRatings.SetDefault(file.Project, file);
        }
    }
}
