/*
 * Undoable command that moves an element one place up among its parent's children and one place
 * down again on undo.
 */
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Themes;

namespace IXTADOR.AM.Core.Documentation.Transactions
{
	public class MoveUpDocumentationElementTransaction : DocumentationTreeTransactionBase
	{
		public MoveUpDocumentationElementTransaction(string cmdName, DocumentationElement Element, DocumentationContainer itsParent) : base(cmdName)
		{
			parent = itsParent;
			element = Element;
		}

		private DocumentationContainer parent;
		private DocumentationElement element;

		public override bool Execute()
		{
			if (parent != null)
				parent.MoveUp(element);
			// The target is set even when there is no parent and nothing moved.
			this.TargetObject = element;

			return base.Execute();
		}

		public override bool Unexecute()
		{
			if (parent != null)
				parent.MoveDown(element);

			return base.Unexecute();
		}
	}
}
