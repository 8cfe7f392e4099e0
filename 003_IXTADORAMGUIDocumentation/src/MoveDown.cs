/*
 * Moves the selected documentation element one place down among its parent's children through a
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
	public class MoveDown : NavigatorObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as IStructuredSelection;
			DocumentationElement moveDownObject = (selection != null) ? selection.FirstElement as DocumentationElement : null;
			DocumentationContainer moveDownParent = (moveDownObject != null) ? moveDownObject.Parent : null;

			if (moveDownParent == null)
				return;

			int oldIndex = moveDownParent.GetIndexOf(moveDownObject);

			// The last child cannot move down; for example, with 3 children, index 2 returns here.
			if (oldIndex >= moveDownParent.Children.Length - 1)
				return;

			DocumentationElement nextElement = moveDownParent.Children[oldIndex + 1];

			bool isTemplate = moveDownObject is DocumentationLink && (moveDownObject as DocumentationLink).IsTemplate;
            bool isNextElementTemplate = nextElement is DocumentationLink && (nextElement as DocumentationLink).IsTemplate;

			// A template link may not move below a non-template element. With MoveUp's check, this
			// keeps template links from passing other elements. Children [T, A] leave T in place,
			// while [T, T2] swap.
			if (isTemplate && !isNextElementTemplate)
			{
				return;
			}

			String transName = DocumentationGuiPlugin.Message.Format("Action.MoveDownDocumentationElement.TransName", moveDownObject.Name);

			MoveDownDocumentationElementTransaction transaction = new MoveDownDocumentationElementTransaction(transName, moveDownObject, moveDownParent);

			transaction.Do();
			refreshParent = true;
			// The element is reselected from the transaction's target rather than from the
			// selection read above.
			SelectInNavigator(transaction.TargetObject);
		}
	}
}
