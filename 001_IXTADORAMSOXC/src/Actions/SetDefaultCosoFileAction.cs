/*
 * Makes the first selected file the default COSO file of the project that owns it.
 */
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.SOXC.Editors;
using System.Windows;

namespace IXTADOR.AM.SOXC.Actions
{
	/// <summary>
	/// Summary description for SetDefaultCosoFileAction.
	/// </summary>
	public class SetDefaultCosoFileAction : ObjectActionDelegate
	{
        public override void Run(IAction action)
        {
            IStructuredSelection s = Selection as IStructuredSelection;
            // An empty or non-structured selection, or a first element that is not a file, leaves
            // file null, so Run does nothing.
            IFile file = ((s != null && !s.IsEmpty) ? s.FirstElement as IFile : null);
            if (file != null)
                SOXPlugin.Manager.ProjectDefaultCoso.SetDefault(file.Project, file);
        }
	}
}
