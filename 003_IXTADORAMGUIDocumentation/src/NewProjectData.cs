/*
 * Creates a project data element in a container. The next numbered default name is proposed in the
 * project data dialog. On OK, a transaction adds an element built from the dialog's values.
 */
using System;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Resources.References;

namespace IXTADOR.AM.GUI.Documentation
{
	public class NewProjectData : NewDocumentationElement
	{
		public override DocumentationElement Create(DocumentationContainer container)
		{
			string name = GetNextName(container, DocumentationGuiPlugin.Message.GetString("DefaultName.ProjectData"));

			// The project comes from the current selection's first element, not from the
			// container.
			ProjectDataDialog dialog = new ProjectDataDialog(GetProject((Selection as IStructuredSelection).FirstElement));

			dialog.ProjectDataName = name;

			if (dialog.ShowDialog(GUIPlugin.Workbench) != System.Windows.Forms.DialogResult.OK)
			{
				return null;
			}

			// The transaction name uses the proposed name, while the element gets
			// dialog.ProjectDataName, which the user may have changed.
			string transName = DocumentationGuiPlugin.Message.Format("Action.NewProjectData.TransName", name);

			// The dialog returns an id only; a null id or a missing mapping files folder gives a
			// null mapping file.
			GalleryMappingFile mappingfile = (dialog.ProjectDataMappingFileId != null) ?
				((GalleryRoot.MappingFilesFolder != null) ? GalleryRoot.MappingFilesFolder.GetMappingFile(dialog.ProjectDataMappingFileId) : null) :
				null;

			CreateProjectDataTransaction transaction = new CreateProjectDataTransaction(transName, container, dialog.ProjectDataName,
				mappingfile, dialog.ProjectDataObjects, dialog.ProjectDataFlattenHierarchy);

			transaction.Do();

			// beginEdit is cleared before returning, since the name was already set in the dialog.
			beginEdit = false;

			return transaction.TargetObject;
		}
	}
}
