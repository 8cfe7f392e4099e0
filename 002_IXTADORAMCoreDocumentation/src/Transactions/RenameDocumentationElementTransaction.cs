/*
 * Undoable rename. Execute sets the new name, and Unexecute restores the old name the caller
 * passed in. With a null element only the base calls run.
 */
namespace IXTADOR.AM.Core.Documentation.Transactions {
	public class RenameDocumentationElementTransaction : DocumentationTreeTransactionBase {

		private DocumentationElement docElement = null;
		private string newName = null;
		private string oldName = null;

		public RenameDocumentationElementTransaction(string cmdName, DocumentationElement DocElement, string NewName, string OldName) : base(cmdName) {
			docElement = DocElement;
			newName = NewName;
			oldName = OldName;		
		}

		public override bool Execute() {
			if (docElement != null)
				docElement.Name = newName;
			TargetObject = docElement;
			return base.Execute();
		}

		public override bool Unexecute() {
			if (docElement != null)
				docElement.Name = oldName;
			return base.Unexecute();
		}
	}
}
