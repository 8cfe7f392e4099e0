/*
 * Undoable command that adds a documentation element to a container and removes it on undo; with a
 * null parent or element, both steps only return the base result.
 */
using System.Collections.Generic;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Themes;

namespace IXTADOR.AM.Core.Documentation.Transactions
{
	public class AddDocumentationElementTransaction : DocumentationTreeTransactionBase
	{
		public AddDocumentationElementTransaction(string commandName, DocumentationContainer parent, DocumentationElement element)
			: base(commandName)
		{
			this.parent = parent;
			this.TargetObject = element;
		}

		private DocumentationContainer parent;

		public override bool Execute()
		{
			if (parent != null && TargetObject != null)
				parent.Add(TargetObject);
			return base.Execute();
		}

		public override bool Unexecute()
		{
			if (parent != null && TargetObject != null)
				parent.Remove(TargetObject);
			return base.Unexecute();
		}
	}
}
