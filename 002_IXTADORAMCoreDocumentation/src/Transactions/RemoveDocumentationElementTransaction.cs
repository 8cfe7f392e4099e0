using System;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Util;

namespace IXTADOR.AM.Core.Documentation.Transactions
{
	/// <summary>
	/// Transaction to remove (undo create) a DocumentationElement.
	/// </summary>
	public class RemoveDocumentationElementTransaction : DocumentationTreeTransactionBase
	{
		#region Constructor

		/// <summary>
		/// Create transaction to remove a DocumentationElement.
		/// </summary>
		/// <param name="cmdName">Transaction command name.</param>
		/// <param name="itsName">Name of element to remove.</param>
		/// <param name="itsParent">The documentation element to add element to.</param>
		/// <param name="Element">Element to remove.</param>
		public RemoveDocumentationElementTransaction(string cmdName, string itsName, 
			DocumentationContainer itsParent, DocumentationElement Element)
			: base (cmdName)
		{
			name = itsName;
			element = Element;
			parent = itsParent;
			// The original position is captured at construction so undo puts the element back at
			// the same index; it is -1 if the element is not a child of the parent.
			index = Array.IndexOf<DocumentationElement> (parent.Children, element);
		}

		#endregion

		#region Data Members

		private string name;
		private readonly DocumentationContainer parent;
		private readonly DocumentationElement element;
		private readonly int index;

		/// <summary>
		/// Execute the redo for this transaction.
		/// </summary>
		/// <returns>True if successful, false otherwise.</returns>
		public override bool Execute()
		{
			// TargetObject is set to the element even without a parent, so the removed element
			// stays reachable for the caller.
			if (parent != null)
				parent.Remove (element);
			TargetObject = element;
			return base.Execute ();
		}

		/// <summary>
		/// To unexecute adds element to parent again.
		/// </summary>
		/// <returns>True if successful.</returns>
		public override bool Unexecute()
		{
			// Reinserting at the saved index relies on the siblings being unchanged since Execute.
			if (parent != null)
				parent.Insert (index, element);
			return base.Unexecute ();
		}
		#endregion
	}
}
