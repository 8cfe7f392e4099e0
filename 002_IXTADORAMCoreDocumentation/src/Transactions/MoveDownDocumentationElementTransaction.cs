namespace IXTADOR.AM.Core.Documentation.Transactions
{
	public class MoveDownDocumentationElementTransaction : DocumentationTreeTransactionBase
	{
		public MoveDownDocumentationElementTransaction(string cmdName, DocumentationElement Element, DocumentationContainer itsParent) : base(cmdName)
		{
			parent = itsParent;
			element = Element;
		}

		private DocumentationContainer parent;
		private DocumentationElement element;
		private bool moved;

		/// <summary>
		/// MoveDown returns false when the element is already last; undo then leaves it in place.
		/// </summary>
		public override bool Execute()
		{
			moved = parent != null && parent.MoveDown(element);
			this.TargetObject = element;

			return base.Execute();
		}

		public override bool Unexecute()
		{
			if (moved)
				parent.MoveUp(element);

			return base.Unexecute();
		}
	}
}
