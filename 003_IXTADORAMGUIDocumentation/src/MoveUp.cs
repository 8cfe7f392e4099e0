/*
 * Moves the selected documentation element one place up among its parent's children through a
 * transaction. The parent is then refreshed and the moved element reselected. An element with no
 * parent is ignored.
 */
using System;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.GUI.Documentation
{
	public class MoveUp : NavigatorObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as IStructuredSelection;
			DocumentationElement moveUpObject = (selection != null) ? selection.FirstElement as DocumentationElement : null;

			DocumentationContainer moveUpParent = (moveUpObject != null) ? moveUpObject.Parent : null;

			if (moveUpParent == null)
				return;

			int oldIndex = moveUpParent.GetIndexOf(moveUpObject);

			// The first child, at index 0, and any negative index cannot move up.
			if (oldIndex < 1)
				return;

			DocumentationElement prevElement = moveUpParent.Children[oldIndex - 1];

			bool isTemplate = moveUpObject is DocumentationLink && (moveUpObject as DocumentationLink).IsTemplate;
            bool isPrevElementTemplate = prevElement is DocumentationLink && (prevElement as DocumentationLink).IsTemplate;

			// A non-template element may not move above a template link. Children [T, A] with A
			// selected stay as they are, while [A, B] with B selected swap.
			if (isPrevElementTemplate && !isTemplate)
			{
				return;
			}

			String transName = DocumentationGuiPlugin.Message.Format("Action.MoveUpDocumentationElement.TransName", moveUpObject.Name);

			MoveUpDocumentationElementTransaction transaction = new MoveUpDocumentationElementTransaction(transName, moveUpObject, moveUpParent);

			transaction.Do();
			refreshParent = true;
			SelectInNavigator(transaction.TargetObject);
		}
	}
}
