/*
 * Edits the selected documentation project data item through a modal dialog. The item's name,
 * mapping file id, objects and flatten flag are copied into the dialog. On OK they are copied back
 * onto the item, which is then reselected in the navigator. Cancel leaves the item untouched.
 */
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Resources.References;
using IXTADOR.AM.Core.Resources.Workspace;
using static IXTADOR.AM.Core.Runtime.NumberedName;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.GUI.Documentation
{
	public class EditProjectData : NavigatorObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as IStructuredSelection;
			DocumentationProjectData editProjectData = (selection != null) ? selection.FirstElement as DocumentationProjectData : null;
			
			if (editProjectData == null)
				return;

			ProjectDataDialog dialog = new ProjectDataDialog(GetProject(editProjectData));

			dialog.ProjectDataName = editProjectData.Name;
			// The dialog works with the mapping file's id only, so a missing mapping file is
			// passed as a null id.
			dialog.ProjectDataMappingFileId = (editProjectData.MappingFile != null) ? editProjectData.MappingFile.Id : null;
			dialog.ProjectDataObjects = editProjectData.Objects;
			dialog.ProjectDataFlattenHierarchy = editProjectData.FlattenHierarchy;

			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			editProjectData.Name = dialog.ProjectDataName;
			// The dialog returns only an id, so the mapping file is looked up again in the gallery
			// mapping files folder. A null id or a missing folder stores null.
			editProjectData.MappingFile = (dialog.ProjectDataMappingFileId != null) ?
				((GalleryRoot.MappingFilesFolder != null) ? GalleryRoot.MappingFilesFolder.GetMappingFile(dialog.ProjectDataMappingFileId) : null) :
				null;
			editProjectData.Objects = dialog.ProjectDataObjects;
			editProjectData.FlattenHierarchy = dialog.ProjectDataFlattenHierarchy;

			// The edits are applied straight to the item, not through a transaction as the new,
			// move and remove actions do. The flag is set before SelectInNavigator runs.
			updateChild = true;
			SelectInNavigator(editProjectData);
		}
	}
}
