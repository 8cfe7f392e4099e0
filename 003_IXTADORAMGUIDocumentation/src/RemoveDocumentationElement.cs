/*
 * Removes the selected documentation element from its parent through a transaction and reselects
 * the parent in the navigator. It then saves and closes any editor keyed by the transaction's
 * target object, passing false both times.
 */
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Plugin;

namespace IXTADOR.AM.GUI.Documentation
{
	public class RemoveDocumentationElement : NavigatorObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as IStructuredSelection;
			DocumentationElement removeElement = (selection != null) ? selection.FirstElement as DocumentationElement : null;
			DocumentationContainer removeParent = (removeElement != null) ? removeElement.Parent : null;

			// An element with no parent, or a selection that is not an element, is never removed.
			if (removeParent == null)
				return;

			string transName = DocumentationGuiPlugin.Message.Format("Action.RemoveDocumentationElement.TransName", removeElement.Name);

			// The element's name is passed separately alongside the element and its parent.
			RemoveDocumentationElementTransaction transaction = new RemoveDocumentationElementTransaction(transName, removeElement.Name, removeParent, removeElement);

			transaction.Do();
			refreshParent = true;
			SelectInNavigator(removeParent);

			// The editor lookup runs after the removal and uses the transaction's target object as
			// key, the same way EditSection keys section editors.
			IEditor editor = GUIPlugin.Workbench.WorkbenchLayout.GetEditor(new ObjectEditorInput(transaction.TargetObject));

			if (editor != null)
			{
				GUIPlugin.Workbench.WorkbenchLayout.SaveEditor(editor, false);
				GUIPlugin.Workbench.WorkbenchLayout.CloseEditor(editor, false);
			}
		}
	}
}
