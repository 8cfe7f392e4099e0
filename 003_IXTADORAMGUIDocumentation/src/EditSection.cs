/*
 * Opens the selected documentation section in the section editor. Nothing happens when the
 * selection is not structured or its first element is not a section.
 */
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Resources.Workspace;
using System.Windows.Forms;
using static IXTADOR.AM.Core.Runtime.NumberedName;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.GUI.Documentation
{
	public class EditSection : NavigatorObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as IStructuredSelection;
			if (selection == null)
				return;
			DocumentationSection editSection = selection.FirstElement as DocumentationSection;
			if (editSection == null)
				return;
			// The section object itself is the editor input. ExportSectionToGallery looks the
			// editor up with the same key when it saves pending edits.
			Part.Site.WorkbenchLayout.OpenEditor(new ObjectEditorInput(editSection as DocumentationSection), SectionEditor.Identifier);
		}
	}
}
